/*
 * ServerAction subclass whose three overrides only call the base versions, so it behaves exactly
 * like ServerAction.
 */
using UnityEngine;

public class DistinguishServerBack : ServerAction
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnMessageReceived(string mesage)
    {
        base.OnMessageReceived(mesage);
    }
}
