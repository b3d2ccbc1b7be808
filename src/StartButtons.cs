/*
 * Sets up the dungeon entry button for one map. Init(mapIndex) reads two special maps, Index*2
 * ("m") and Index*2+1 ("f"), and works out the plays left in each. It then sets the count sprites,
 * the label text and whether the button is usable. The button also opens a race-mode popup, which
 * Escape closes while isRace is set, and DungeonMode passes Index and this button to
 * TanMapSelectPopup. Init must run first so that Index is not -1.
 */
using UnityEngine;

public class StartButtons : MonoBehaviour
{
    public UIButton dungeonButton;
    public UISprite midDungeonCount;
    public UISprite finDungeonCount;
    public UILabel dungeonLabel;
    public string countSpriteFormat;
    public GameObject RaceModePop;

    public string dungeonEnter = "New_start_02";
    public string dungeonSoon = "New_start_04";
    public TanMapSelectPopup DungeonModePop;

    private int Index = -1;

    private SpecialMapInfo mapInfoM = null;
    private SpecialMapInfo mapInfoF = null;

    private bool isRace = false;

    private void Update()
    {
        if (isRace && Input.GetKeyDown(KeyCode.Escape))
        {
            RaceModeClose();
        }
    }

    public void Init(int mapIndex)
    {
        Debug.Log("Map Button Init");
        Index = mapIndex;

        mapInfoM = MapManager.Instance.GetSpecialMap(Index * 2);
        mapInfoF = MapManager.Instance.GetSpecialMap(Index * 2 + 1);

        // -1 marks a missing special map. Zero or a negative number means the map exists but has
        // no plays left.
        int countM = -1;
        int countF = -1;

        if (mapInfoM != null)
        {
            countM = mapInfoM.LimitCount - mapInfoM.PlayCount;
        }
        if(mapInfoF != null)
        {
            countF = mapInfoF.LimitCount - mapInfoF.PlayCount;
        }

        if (midDungeonCount != null)
        {
            if (countM > 0)
            {
                // countSpriteFormat receives "m" or "f" as {0} and the remaining count as {1}.
                midDungeonCount.spriteName = string.Format(countSpriteFormat, "m", countM);
                midDungeonCount.gameObject.SetActive(true);
            }
            else
            {
                midDungeonCount.gameObject.SetActive(false);
            }
        }

        if (finDungeonCount != null)
        {
            if (countF > 0)
            {
                finDungeonCount.spriteName = string.Format(countSpriteFormat, "f", countF);
                finDungeonCount.gameObject.SetActive(true);
            }
            else
            {
                finDungeonCount.gameObject.SetActive(false);
            }
        }

        if (dungeonLabel != null)
        {
            // The "soon" text appears only when both maps are missing. For example, a map with
            // LimitCount 3 and PlayCount 3 gives 0, which still shows the "enter" text but hides
            // its count sprite.
            if (countM < 0 && countF < 0)
            {
                dungeonLabel.text = Localization.instance.Get(dungeonSoon);
            }
            else
            {
                dungeonLabel.text = Localization.instance.Get(dungeonEnter);
            }
        }

        if (dungeonButton != null)
        {
            // The open flag comes from m_Maps[Index], while the counts come from special maps
            // Index*2 and Index*2+1.
            bool _open = MapManager.Instance.m_Maps[Index]._bOpen;
            if (_open)
            {
                if (countM <= 0 && countF <= 0)
                {
                    dungeonButton.enabled = false;
                    dungeonButton.UpdateColor(false, true);
                }
                else
                {
                    dungeonButton.enabled = true;
                    dungeonButton.UpdateColor(true, false);
                }
            }
            else
            {
                // When the map is not open, the button is disabled without a colour update.
                dungeonButton.enabled = false;
            }
        }
    }

    public void RaceMode()
    {
        if (RaceModePop != null)
        {
            isRace = true;
            RaceModePop.SetActive(true);
            MainMenu.Instance.CheckPopup(true);
            Debug.LogError("[dev]11");
        }
    }

    public void RaceModeClose()
    {
        if (RaceModePop != null)
        {
            isRace = false;
            RaceModePop.SetActive(false);
            if(MainMenu.Instance != null)
            {
                MainMenu.Instance.CheckPopup(false);
            }
        }
    }
    public void DungeonMode()
    {
        if(DungeonModePop != null)
        {
            DungeonModePop.ShowWithInit(Index, this);
        }
    }
}
