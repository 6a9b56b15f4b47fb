/*
 * Declares the callback signatures for Batch events: interstitial readiness and load failure per
 * placement, automatic offers, code and URL redemption, and restore failure. Failure callbacks
 * carry a FailReason, and code and URL failures also pass an error-info object.
 */
using System;

namespace Batch {
/// <summary>
/// Both obsolete delegates have the same single placement-string shape as the delegates named in
/// their attributes.
/// </summary>
[Obsolete("Use InterstitialReadyHandler")]
public delegate void AdAvailableForPlacementHandler(string placement);
[Obsolete("Use FailedToLoadInterstitialForPlacementHandler")]
public delegate void FailedToLoadAdForPlacementHandler(string placement);
public delegate void FailedToLoadInterstitialHandler(string placement);
public delegate void InterstitialReadyHandler(string placement);
public delegate void RedeemAutomaticOfferHandler(Offer offer);
public delegate void RedeemCodeFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
public delegate void RedeemCodeSuccessHandler(string code, Offer offer);
public delegate void RedeemURLCodeFoundHandler(string code);
public delegate void RedeemURLFailedHandler(string code, FailReason reason, CodeErrorInfo infos);
public delegate void RedeemURLSuccessHandler(string code, Offer offer);
public delegate void RestoreFailedHandler(FailReason reason);
} // Batch
