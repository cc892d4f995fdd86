/*
 * Event payload pairing a chase phase with a value; the chase manager sends 0.5–1 while chasing
 * and 0 on End.
 */
using Lanretor.Events;

public class ChaseEvent : GameEvent {
    public enum ChaseState
    {
        Start,
        Chasing,
        End
    }
    public ChaseState chaseState;
    public float chaseProgress;

    public ChaseEvent(ChaseState state, float progress)
    {
        this.chaseState = state;
        this.chaseProgress = progress;
    }
}
