/*
 * Defines a closed set of failure labels. The constructor is private, so the static instances
 * below are the only values that can exist, and callers can compare them by reference. Name,
 * AnalyticsValue and ToString all return the one string passed in at construction.
 */
using Lanretor.PlayFab;
using Lanretor.Util;
using UnityEngine.Purchasing;

public class FailureReason {
	
	private readonly string _stringValue = "Unknown";

	private FailureReason (string stringValue)
	{
		_stringValue = stringValue;
	}

	public string Name
	{
		get { return _stringValue; }
	}

	public string AnalyticsValue
	{
		get { return _stringValue; }
	}

	public override string ToString ()
	{
		return AnalyticsValue;
	}

	/// <summary>
	/// Each string here is exactly what Name, AnalyticsValue and ToString return for that instance.
	/// Editing one changes every value read from it.
	/// </summary>
	public static readonly FailureReason MovingObstacle = new FailureReason ("Moving Obstacle");
	public static readonly FailureReason StationaryObstacle = new FailureReason ("Stationary Obstacle");
	public static readonly FailureReason RiverEdge = new FailureReason ("River Edge");
	public static readonly FailureReason RiverBounds = new FailureReason ("River Bounds");
	public static readonly FailureReason Stunt = new FailureReason ("Stunt");
	public static readonly FailureReason Chaser = new FailureReason ("Chaser");
	public static readonly FailureReason Projectile = new FailureReason (("Projectile"));
	public static readonly FailureReason InstantStatusEffect = new FailureReason ("Instant Status Effect");
	public static readonly FailureReason TimedStatusEffect = new FailureReason ("Timed Status Effect");
	public static readonly FailureReason Quit = new FailureReason ("Quit");
	public static readonly FailureReason Default = new FailureReason ("Default");
}
