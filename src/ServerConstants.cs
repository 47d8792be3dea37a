public static class ServerConstants
{
    /// <summary>Where purchases are verified; a setting that each run points at its server.</summary>
    public static string VerifyPurchaseURL = "http://127.0.0.1:8080/verify/";

    public enum ResponceStatusCodes
    {
        RequestFailed = 0,
        Success = 200,
        InvalidSignature = 401
    }
}
