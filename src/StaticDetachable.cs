/*
 * After the base detach, sets the group's weights to 1, but only if a group exists.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class StaticDetachable : Detachable
{
    public override void Detach()
    {
        base.Detach();
		if (group)
			group.SetWeights(1.0f);
	}

    public override void Reattach()
    {
        base.Reattach();
    }
}
