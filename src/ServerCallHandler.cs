/*
 * VerifyInappPurchase runs the request as a coroutine on the caller, so the caller has to stay
 * active until the reply arrives. Verify posts purchaseData and signature as form fields to
 * VerifyPurchaseURL, read at call time. On a transport error the callback gets RequestFailed, the
 * error text and an empty product id. Otherwise it gets the status, message and productId parsed
 * from the JSON body.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls the purchase verification server.
/// </summary>
public static class ServerCallHandler
{
    [Serializable]
    class VerifyResponse
    {
        public int status;
        public string message;
        public string productId;
    }

    public static void VerifyInappPurchase(MonoBehaviour caller, string purchaseData, string signature, Action<ServerConstants.ResponceStatusCodes, string, string> callback)
    {
        caller.StartCoroutine(Verify(purchaseData, signature, callback));
    }

    static IEnumerator Verify(string purchaseData, string signature, Action<ServerConstants.ResponceStatusCodes, string, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("purchaseData", purchaseData);
        form.AddField("signature", signature);
        WWW www = new WWW(ServerConstants.VerifyPurchaseURL, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            callback(ServerConstants.ResponceStatusCodes.RequestFailed, www.error, string.Empty);
            yield break;
        }
        VerifyResponse response = JsonUtility.FromJson<VerifyResponse>(www.text);
        // The status is cast straight to the enum, so a code such as 500 arrives as an unnamed
        // value.
        callback((ServerConstants.ResponceStatusCodes)response.status, response.message, response.productId);
    }

    public static void PrintMessageInLog(string text)
    {
        Debug.Log(text);
    }
}
