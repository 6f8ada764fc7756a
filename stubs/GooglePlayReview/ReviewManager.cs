// Stand-in for Google Play In-App Review (Google.Play.Review, Google.Play.Common; no Play Store here).
// Requesting a review flow succeeds at once; launching it logs the request
// and completes at once. A PlayReviewInfo launches only once.
using UnityEngine;

namespace Google.Play.Common
{
    public class VoidResult { }

    public class PlayAsyncOperation<TResult, TError> : CustomYieldInstruction
    {
        readonly TResult result;
        internal PlayAsyncOperation(TResult result, TError error) { this.result = result; Error = error; }
        public bool IsDone { get { return true; } }
        public TError Error { get; }
        public TResult GetResult() { return result; }
        public override bool keepWaiting { get { return !IsDone; } }
    }
}

namespace Google.Play.Review
{
    using Google.Play.Common;

    public enum ReviewErrorCode { NoError, ErrorRequestingFlow, PlayStoreNotFound, ErrorLaunchingFlow }

    public class PlayReviewInfo { internal bool launched; }

    public class ReviewManager
    {
        public PlayAsyncOperation<PlayReviewInfo, ReviewErrorCode> RequestReviewFlow()
        {
            return new PlayAsyncOperation<PlayReviewInfo, ReviewErrorCode>(new PlayReviewInfo(), ReviewErrorCode.NoError);
        }

        public PlayAsyncOperation<VoidResult, ReviewErrorCode> LaunchReviewFlow(PlayReviewInfo reviewInfo)
        {
            if (reviewInfo == null || reviewInfo.launched)
                return new PlayAsyncOperation<VoidResult, ReviewErrorCode>(null, ReviewErrorCode.ErrorLaunchingFlow);
            reviewInfo.launched = true;
            Debug.Log("In-app review flow launched");
            return new PlayAsyncOperation<VoidResult, ReviewErrorCode>(new VoidResult(), ReviewErrorCode.NoError);
        }
    }
}
