/*
 * Exposes the input module's pointer data statically; Awake records the instance, so
 * GetPointerEventData, which creates missing entries, works only after Awake.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ExtendedStandaloneInputModule : StandaloneInputModule {
    public static PointerEventData GetPointerEventData(Int32 pointerId = kMouseLeftId) {
        PointerEventData eventData;
        _instance.GetPointerData(pointerId, out eventData, true);
        return eventData;
    }


    protected override void Awake() {
        base.Awake();
        _instance = this;
    }

    private static ExtendedStandaloneInputModule _instance;
}
