/*
 * Declares an Obstacle subclass that adds no members of its own.
 */
using UnityEngine;
using Daldedor.MapGeneration;

public class MovingObstacle : Obstacle
{


}
