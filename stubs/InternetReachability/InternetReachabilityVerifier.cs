// Stand-in for the Internet Reachability Verifier component (plain: reports the network as verified, or as
// offline while the environment variable NORRIZO_OFFLINE is set; a change of that setting is noticed on the
// next frame and passed to statusChangedDelegate). Nothing is sent over the network.
using System;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        PendingVerification,
        NetVerified,
    }

    public delegate void StatusChangedDelegate(Status newStatus);

    public StatusChangedDelegate statusChangedDelegate;

    private Status current = CurrentNetwork();

    public Status status
    {
        get { return current; }
    }

    private void Update()
    {
        Status now = CurrentNetwork();
        if (now != current)
        {
            current = now;
            if (statusChangedDelegate != null)
            {
                statusChangedDelegate(now);
            }
        }
    }

    private static Status CurrentNetwork()
    {
        return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("NORRIZO_OFFLINE")) ? Status.NetVerified : Status.Offline;
    }
}
