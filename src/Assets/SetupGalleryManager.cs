/*
 * Reads a comma-separated list of game IDs from TAGsManager in Awake and maps each ID to one of
 * the prepared galleryGames objects. Each mapped object is activated and registered with the
 * CoverFlowScroll on this object. It is then moved to the first sibling, so the last ID listed
 * ends up first in the hierarchy.
 */
using System;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;

public class SetupGalleryManager : MonoBehaviour
{
    //The list of possible games in the cover flow gallery
    public List<GameObject> galleryGames;

    private void Awake()
    {
        // The stored value must end with one separator, because its last character is cut before
        // splitting: "a,b," gives ["a","b"].
        string[] games = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID).
            Remove(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.promo_galleryGameID).Length - 1).Split(',');

        foreach (string gameID in games)
        {
            GameObject game = GetGame(gameID);
            game.SetActive(true);
            // A repeated ID adds the same object to buttonsArray again.
            gameObject.GetComponent<CoverFlowScroll>().buttonsArray.Add(game);
            game.transform.SetAsFirstSibling();
        }
    }

    private GameObject GetGame(string gameID)
    {
        // Each known package ID selects a fixed slot in galleryGames, so the list order must match
        // these indexes. An unknown ID falls back to slot 0.
        switch (gameID)
        {
            case ("com.zenvozo.hiddenobjectgames.loveromance"):
                return galleryGames[0];
            case ("com.zenvozo.holmes"):
                return galleryGames[1];
            case ("com.zenvozo.zombies"):
                return galleryGames[2];
            case ("com.zenvozo.hiddenobjectadventure.aroundtheworld"):
                return galleryGames[3];
            case ("com.zenvozo.hiddenobjectsfairytale.beauty"):
                return galleryGames[4];
            case ("com.zenvozo.hiddenitems.alicethroughthelookingglass"):
                return galleryGames[5];
            case ("com.zenvozo.seekandfind.aliceinwonderland"):
                return galleryGames[6];
            case ("com.zenvozo.findthehiddenobjects.captainnemo"):
                return galleryGames[7];
            case ("com.zenvozo.sherlockholmes.trapforhunter"):
                return galleryGames[8];
            case ("com.zenvozo.find.objects.photohunt"):
                return galleryGames[9];
            case ("com.zenvozo.findobjects.monsters"):
                return galleryGames[10];
            case ("com.zenvozo.hiddenobjectgames.doggy"):
                return galleryGames[11];
            case ("com.zenvozo.hiddenobjectadventure.vampire"):
                return galleryGames[12];

            default:
                return galleryGames[0];
        }
    }
}
