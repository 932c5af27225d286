/*
 * Sends a loaded asset to the callback when it has data. A failed load with no retry action calls
 * back with null. A failed load with a retry opens the dialog from NewFetalErrorDialog and does
 * not call back.
 */
using System;
using Pritaza;

public class AddressableLoadFailHandle
{
    private readonly Func<DialogBuilder> getDialogBuilder;
    
    public AddressableLoadFailHandle(Func<DialogBuilder> getDialogBuilder)
    {
        this.getDialogBuilder = getDialogBuilder;
    }
    
    public void Handle<T>(LoadedResult<T> result, Action<LoadedAsset<T>> callback)
    {
        if (result.Data == null)
        {
            if (result.Retry == null)
            {
                callback.Invoke(null);
                return;
            }
            // The asset name is appended to the message key, and the dialog gets the retry action
            // instead of the callback.
            getDialogBuilder().NewFetalErrorDialog($"err-connect-to-asset-server{result.Name}", result.Retry);
            return;
        }
        callback.Invoke(result.Data);
    }
}
