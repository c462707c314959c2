/*
 * Result objects returned by the action validators. The abstract base stores a result code, and
 * each subclass fixes the validity status and whether the result came from an analog input. Each
 * analog variant derives from its plain counterpart and overrides only isFromAnalog. The
 * controller reads getStatus, isFromAnalog and getResultCode to decide whether to forward the
 * event, record an error, ignore it, or latch a blocking code.
 */
using System;

namespace Factory.Exercise
{
    public abstract class WFCouldPerformResult
    {
        /// <summary>
        /// Shared instances that carry CPRC_NONE, which validators can return instead of allocating
        /// a new valid result.
        /// </summary>
        public static WFCouldPerformResult C_VALID = new WFValidCouldPerformResult();
        public static WFCouldPerformResult C_VALID_ANALOG = new WFValidCouldPerformResultAnalog();

        /// <summary>
        /// Validated and ignored results only have the parameterless path, so their code is always
        /// CPRC_NONE. Only rejected and blocking results carry a real code.
        /// </summary>
        protected WFCouldPerformResultCode mResultCode;

        protected WFCouldPerformResult()
            : this(WFCouldPerformResultCode.CPRC_NONE) { }

        protected WFCouldPerformResult(WFCouldPerformResultCode pResultCode)
        {
            mResultCode = pResultCode;
        }

        /// <summary>
        /// The controller's checkAndSendIfValid branches on this value to forward, count, ignore or
        /// block the action.
        /// </summary>
        public abstract WFCheckResultValidity getStatus();
        /// <summary>
        /// For rejected results, true makes the controller raise the per-action error flag, so
        /// repeated analog rejections add a manipulation error only once.
        /// </summary>
        public abstract Boolean isFromAnalog();

        public WFCouldPerformResultCode getResultCode()
        {
            return mResultCode;
        }
    }

    public class WFValidCouldPerformResult : WFCouldPerformResult
    {
        public override WFCheckResultValidity getStatus()
        {
            return WFCheckResultValidity.CRV_VALIDATED;
        }
        public override Boolean isFromAnalog()
        {
            return false;
        }
    }

    public class WFValidCouldPerformResultAnalog : WFValidCouldPerformResult
    {
        public override Boolean isFromAnalog()
        {
            return true;
        }
    }

    /// <summary>
    /// The code passed here is what the controller reports through addManipulationError when the
    /// error is counted.
    /// </summary>
    public class WFRejectedCouldPerformResult : WFCouldPerformResult
    {
        public WFRejectedCouldPerformResult(WFCouldPerformResultCode pResultCode)
            : base(pResultCode) { }

        public override WFCheckResultValidity getStatus()
        {
            return WFCheckResultValidity.CRV_REJECTED;
        }
        public override Boolean isFromAnalog()
        {
            return false;
        }
    }

    public class WFRejectedCouldPerformResultAnalog : WFRejectedCouldPerformResult
    {
        public WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode pResultCode)
            : base(pResultCode) { }

        public override Boolean isFromAnalog()
        {
            return true;
        }
    }

    public class WFIgnoredCouldPerformResult : WFCouldPerformResult
    {
        public override WFCheckResultValidity getStatus()
        {
            return WFCheckResultValidity.CRV_IGNORED;
        }
        public override Boolean isFromAnalog()
        {
            return false;
        }
    }

    public class WFIgnoredCouldPerformResultAnalog : WFIgnoredCouldPerformResult
    {
        public override Boolean isFromAnalog()
        {
            return true;
        }
    }

    /// <summary>
    /// The controller keeps this code as its blocking error only if none is held yet. Blocking has
    /// no analog variant.
    /// </summary>
    public class WFBlockingCouldPerformResult : WFCouldPerformResult
    {
        public WFBlockingCouldPerformResult(WFCouldPerformResultCode pResultCode)
            : base(pResultCode) { }

        public override WFCheckResultValidity getStatus()
        {
            return WFCheckResultValidity.CRV_BLOCKING;
        }
        public override Boolean isFromAnalog()
        {
            return false;
        }
    }
}
