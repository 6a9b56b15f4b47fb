/// <summary>
/// Speed defaults: menu speed 2000, puzzle rotation speed 6.
/// </summary>
public class Timings {
    public float MenuSpeed;
    public float PuzzleRotationAngleSpeed;
    
    public Timings(){
        MenuSpeed = 2000;
        PuzzleRotationAngleSpeed = 6.0f;
    }
}
