using UnityEngine;

/// <summary>
/// The keypoint - position, delta time, order and all fromChild parameters.
/// </summary>
public class Keypoint
{
    /// <summary>
    /// The delta time.
    /// </summary>
    public float deltaTime;
    /// <summary>
    /// The scale.
    /// </summary>
    public float scale;
    /// <summary>
    /// The alpha.
    /// </summary>
    public float alpha;
    /// <summary>
    /// The position.
    /// </summary>
    public Vector3 pos;
    /// <summary>
    /// The distance option of X coordinate (0 - at start; 1 - at end).
    /// </summary>
    public int isDeltaDistanceX;
    /// <summary>
    /// The distance option of Y coordinate (0 - at start; 1 - at end).
    /// </summary>
    public int isDeltaDistanceY;
    /// <summary>
    /// Ignore start and end delta time.
    /// </summary>
    public bool isFixed;
    /// <summary>
    /// The order.
    /// </summary>
    public int order;
    /// <summary>
    /// The rotate angle.
    /// </summary>
    public float rotate;

    /// <summary>
    /// Initializes a new instance of the <see cref="Keypoint"/> class.
    /// </summary>
    /// <param name="deltaTime">Delta time.</param>
    /// <param name="scale">Scale.</param>
    /// <param name="alpha">Alpha.</param>
    /// <param name="pos">Position.</param>
    /// <param name="isDeltaDistanceX">Distance option of X coordinate.</param>
    /// <param name="isDeltaDistanceY">Distance option of Y coordinate.</param>
    /// <param name="isFixed">If set to <c>true</c> ignore start and end delta time.</param>
    /// <param name="order">Order.</param>
    /// <param name="rotate">Rotation angle.</param>
    public Keypoint(float deltaTime, float scale, float alpha, Vector3 pos, int isDeltaDistanceX, int isDeltaDistanceY, bool isFixed, int order, float rotate)
    {
        // Every argument is stored as given with no checks, so isDeltaDistanceX and
        // isDeltaDistanceY may hold values other than 0 or 1, and scale and alpha are not clamped.
        this.deltaTime = deltaTime;
        this.scale = scale;
        this.alpha = alpha;
        this.pos = pos;
        this.isDeltaDistanceX = isDeltaDistanceX;
        this.isDeltaDistanceY = isDeltaDistanceY;
        this.isFixed = isFixed;
        this.order = order;
        this.rotate = rotate;
    }

    /// <summary>
    /// Lists every field in declaration order, which makes it suited to logging loaded keypoints.
    /// </summary>
    public override string ToString()
    {
        // Floats are formatted with the current culture, so decimal separators vary by locale;
        // Unity's default Vector3 formatting also rounds the position components.
        return  "deltaTime: " + deltaTime + "; scale: " + scale + "; alpha:" + alpha + "; pos: " + pos.ToString() + "; isDeltaDistanceX: " + isDeltaDistanceX
                + "; isDeltaDistanceY: " + isDeltaDistanceY + "; isFixed: " + isFixed + "; order: " + order + "; rotate: " + rotate;
    }
}
