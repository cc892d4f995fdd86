// Stand-in for the PlayFab SDK's settings, error type and shared result base (plain: the values src reads).
using System;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = "NORRIZO";
    }

    public enum PlayFabErrorCode
    {
        Unknown,
        NotAuthenticated,
        AccountNotFound,
        InvalidFacebookToken,
        LinkedAccountAlreadyClaimed,
        AccountAlreadyLinked,
        InvalidReceipt,
        ReceiptAlreadyUsed,
        ReceiptDoesNotContainInAppItems,
        ReceiptContainsMultipleInAppItems,
        InvalidBundleID,
        InvalidCurrencyCode,
        ReceiptCancelled,
        MissingAmazonSharedKey
    }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public PlayFabError(PlayFabErrorCode error, string message)
        {
            Error = error;
            ErrorMessage = message;
            // HttpCode is always 400 here, while the real SDK takes it from the HTTP response.
            HttpCode = 400;
        }
    }
}

namespace PlayFab.SharedModels
{
    public class PlayFabResultCommon
    {
    }
}
