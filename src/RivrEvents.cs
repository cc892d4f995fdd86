/*
 * Declares GameEvent types. Most carry no data, while UpdateResourceEvent holds an update delay
 * and an additional resource amount, both defaulting to zero.
 */
using UnityEngine;
using Lanretor.Events;

public class UpdatedGiftEvent : GameEvent
{
}

public class UpdatedPromoEvent : GameEvent
{
}

public class UpdateResourceEvent : GameEvent
{
    public float updateDelay;
    public double additionalResource;

    public UpdateResourceEvent(float p_updateDelay = 0f, double p_additionalResource = 0) : base()
    {
        this.updateDelay = p_updateDelay;
        this.additionalResource = p_additionalResource;
    }
}

public class FBLoggedIn : GameEvent
{
}

public class FBLoggedInError : GameEvent
{
}

public class FBLoggedOut : GameEvent
{
}
