/*
 * An empty class with no state and only a parameterless constructor.
 */
using UnityEngine;

public class Level
{
    public Level()
    {
    }

}
