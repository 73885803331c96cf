/*
 * Wraps two optional delegates as a ResMgr load listener. It passes the loaded asset to the
 * success delegate or calls the failure delegate, and does nothing when that delegate is unset.
 */
using UnityEngine;

public class LoadListener : ResMgr.ILoadListeners
{
    public SuccessDelegate OnSuccess;
    public FailureDelegate OnFailure;

    public delegate void SuccessDelegate(Object asset);
    public delegate void FailureDelegate();

    public LoadListener(SuccessDelegate success = null, FailureDelegate failure = null)
    {
        OnSuccess += success;
        OnFailure += failure;
    }

    public void Failure()
    {
        if (OnFailure != null)
            OnFailure();
    }

    public void Success(Object asset)
    {
        if (OnSuccess != null)
            OnSuccess(asset);
    }
}
