using System;
#if UNITY_IPHONE
#endif

using Batch;

namespace Batch {
#pragma warning disable 618
[Obsolete("Batch Ads has been discontinued")]
public enum AdsError {
	NETWORK_ERROR,
	NO_AD_AVAILABLE,
	UNKNOWN_PLACEMENT,
	UNEXPECTED_ERROR
}
#pragma warning restore 618


public enum CodeErrorInfoType {
	OFFER_PAUSED,
	OFFER_ALREADY_ACQUIRED,
	ALREADY_CONSUMED,
	OFFER_CAPPED,
	OFFER_EXPIRED,
	UNKNOWN_CODE,
	MISSING_CONDITIONS,
	OFFER_UNSUPPORTED,
	OFFER_NOT_STARTED,
	USER_NOT_TARGETED,
	SERVER_ERROR
}


public enum FailReason {
	NETWORK_ERROR,
	INVALID_API_KEY,
	DEACTIVATED_API_KEY,
	INVALID_CODE,
	UNEXPECTED_ERROR,
	MISMATCH_CONDITIONS
}


public enum IOSNotificationType {
	None	= 0,
	Badge	= 1 << 0,
	Sound	= 1 << 1,
	Alert	= 1 << 2,
}

public enum AndroidNotificationType {
	None	= 0,
	Sound	= 1 << 0,
	Vibrate	= 1 << 1,
	Lights	= 1 << 2,
	Alert   = 1 << 3,
}
} // Batch
