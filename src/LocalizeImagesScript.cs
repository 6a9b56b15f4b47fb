/*
 * Swaps the sprite of the Image on this GameObject for one chosen by the language code from
 * LanguageController. Each recognized code uses its own inspector-assigned sprite when that sprite
 * is set; otherwise the Image keeps the sprite it started with. A final check falls back to the
 * English sprite if the Image still has none. The choice is made once in Start, and nothing here
 * reacts to a later change of language.
 */
using System.Collections.Generic;
using SmartLocalization;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Crashlytics;

public class LocalizeImagesScript : MonoBehaviour {

    /// <summary>
    /// One optional sprite per supported language; a field left empty means that language keeps the
    /// original image.
    /// </summary>
    public Sprite translatedSprite_ar;
    public Sprite translatedSprite_cs;
    public Sprite translatedSprite_en;
    public Sprite translatedSprite_de;
    public Sprite translatedSprite_es;
    public Sprite translatedSprite_fr;
    public Sprite translatedSprite_it;
    public Sprite translatedSprite_ja;
    public Sprite translatedSprite_ko;
    public Sprite translatedSprite_nl;
    public Sprite translatedSprite_pl;
    public Sprite translatedSprite_pt;
    public Sprite translatedSprite_ru;
    public Sprite translatedSprite_uk;
    public Sprite translatedSprite_tr;
    public Sprite translatedSprite_vi;
    public Sprite translatedSprite_zht;
    public Sprite translatedSprite_zhs;
    /// <summary>
    /// The sprite the Image had before Start ran, captured so the default case can restore it.
    /// </summary>
    private Sprite defaultSprite;

    // Use this for initialization
    void Start () {
        // GetComponent<Image>() is called on every access, so an object without an Image throws a
        // NullReferenceException here.
        defaultSprite = gameObject.GetComponent<Image>().sprite;
        // Codes must match exactly, including case, so "zh-CHT" and "zh-CHS" select the zht and
        // zhs sprites while a code such as "zh" goes to the default branch.
        switch (LanguageController.Instance.GetLanguage()) {
            case "ar":
                if(translatedSprite_ar != null){gameObject.GetComponent<Image>().sprite = translatedSprite_ar;}
                break;
            case "cs":
                if(translatedSprite_cs != null){gameObject.GetComponent<Image>().sprite = translatedSprite_cs;}
                break;
            case "ru":
                if (translatedSprite_ru != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_ru;
                }
                break;
            case "uk":
                if (translatedSprite_uk != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_uk;
                }
                break;
            case "en":
                if (translatedSprite_en != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_en;
                }
                break;
            case "fr":
                if (translatedSprite_fr != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_fr;
                }
                break;
            case "de":
                if (translatedSprite_de != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_de;
                }
                break;
            case "it":
                if (translatedSprite_it != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_it;
                }
                break;
            case "ja":
                if (translatedSprite_ja != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_ja;
                }
                break;
            case "ko":
                if (translatedSprite_ko != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_ko;
                }
                break;
            case "es":
                if (translatedSprite_es != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_es;
                }
                break;
            case "tr":
                if(translatedSprite_tr != null){gameObject.GetComponent<Image>().sprite = translatedSprite_tr;}
                break;
            case "nl":
                if (translatedSprite_nl != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_nl;
                }
                break;
            case "pl":
                if (translatedSprite_pl != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_pl;
                }
                break;
            case "pt":
                if (translatedSprite_pt != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_pt;
                }
                break;
            case "vi":
                if (translatedSprite_vi != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_vi;
                }
                break;
            case "zh-CHT":
                if (translatedSprite_zht != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_zht;
                }
                break;
            case "zh-CHS":
                if (translatedSprite_zhs != null) {
                    gameObject.GetComponent<Image>().sprite = translatedSprite_zhs;
                }
                break;
            // Unlisted codes restore the captured sprite, which is the one the Image already
            // shows, so the image stays unchanged.
            default:
                gameObject.GetComponent<Image>().sprite = defaultSprite;
                break;
        }
        // Reached when the Image started with no sprite and the chosen language had none either:
        // "de" with translatedSprite_de unset gets translatedSprite_en, which may itself be null.
        if(gameObject.GetComponent<Image>().sprite == null){
            gameObject.GetComponent<Image>().sprite = translatedSprite_en;
        }
    }
}
