/*
 * Drives the end-of-game reward display. InitAfterGameMenuAnimationParameters sets the starting
 * text of the XP label, the coin label and the progress bar, and stores every before and after
 * value in fields. The public action methods read those fields later, so Init has to run first.
 * The two XP methods overwrite the XP label with sums of the stored values. IncrementCoinAction
 * and IncrementLevelAction start coroutines that step the coin label and the level bar from the
 * before values to the after values in real time.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class AfterGameMenuAnimationController : MonoBehaviour
{
    [SerializeField] private RTLTMPro.RTLTextMeshPro AfterGameMenuXpText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro AfterGameMenuCoinText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro AfterGameMenuTopBarXpPercentText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro AfterGameMenuTopBarLevelNumberText;
    [SerializeField] private Slider AfterGameMenuTopBarXpParameterSlider;


    /// <summary>
    /// Values cached by Init so the later action methods can run without arguments.
    /// </summary>
    private int roomXpNumber, otherXpNumber, totalXpNumber, marchOrBlackMarchXpSumNumber, previousCoinNumber, currentCoinNumber;
    /// <summary>
    /// Level state before and after the game: the level number, progress within that level, and the
    /// progress needed to fill that level.
    /// </summary>
    private int levelNumberBefore, levelNumberAfter, levelParameterBefore, levelParameterAfter, maxLevelParameterBefore, maxLevelParameterAfter;

    public void InitAfterGameMenuAnimationParameters(int roomXpNumber, int marchOrBlackMarchXpSumNumber, int otherXpNumber, int totalXpNumber, int previousCoinNumber, int currentCoinNumber,
        int levelNumberBefore, int levelNumberAfter, int levelParameterBefore, int levelParameterAfter, int maxLevelParameterBefore, int maxLevelParameterAfter)
    {
        // Zero XP is shown as plain "0"; any other value gets a leading plus sign.
        if(roomXpNumber == 0)
        {
            AfterGameMenuXpText.text = "0";
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpText);
        }else
        {
            AfterGameMenuXpText.text = "+" + roomXpNumber.ToString();
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpText);
        }

        // The coin label starts at the old total; IncrementCoinAction later counts it up to
        // currentCoinNumber.
        AfterGameMenuCoinText.text = (previousCoinNumber).ToString();
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuCoinText);

        AfterGameMenuTopBarXpParameterSlider.minValue = 0;
        AfterGameMenuTopBarXpParameterSlider.maxValue = maxLevelParameterBefore;
        AfterGameMenuTopBarXpParameterSlider.value = levelParameterBefore;
        // Integer division floors the percentage, e.g. 30 of 120 gives 3000 / 120 = 25%, and 119
        // of 120 shows 99%.
        AfterGameMenuTopBarXpPercentText.text = ((levelParameterBefore * 100) / maxLevelParameterBefore).ToString() + "%";
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuTopBarXpPercentText);


        this.roomXpNumber = roomXpNumber;
        this.marchOrBlackMarchXpSumNumber = marchOrBlackMarchXpSumNumber;
        this.otherXpNumber = otherXpNumber;
        this.totalXpNumber = totalXpNumber;

        this.previousCoinNumber = previousCoinNumber;
        this.currentCoinNumber = currentCoinNumber;

        this.levelNumberBefore = levelNumberBefore;
        this.levelNumberAfter = levelNumberAfter;
        this.levelParameterBefore = levelParameterBefore;
        this.levelParameterAfter = levelParameterAfter;
        this.maxLevelParameterBefore = maxLevelParameterBefore;
        this.maxLevelParameterAfter = maxLevelParameterAfter;
    }



    /// <summary>
    /// Replaces the XP label with the march sum plus the other XP. When otherXpNumber is zero or
    /// negative, the label keeps whatever text it had.
    /// </summary>
    public void AddOtherXpNumberInAfterGameMenuXp()
    {
        if (otherXpNumber > 0)
        {
            AfterGameMenuXpText.text = "+" + (marchOrBlackMarchXpSumNumber + otherXpNumber).ToString();
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpText);
        }
    }

    /// <summary>
    /// Replaces the XP label with the march sum alone. Each XP method overwrites the label, so the
    /// one called last decides what is shown.
    /// </summary>
    public void MultiplyMarchOrBlackMarchInAfterGameMenuXp()
    {
        if (marchOrBlackMarchXpSumNumber > 0)
        {
            AfterGameMenuXpText.text = "+" + marchOrBlackMarchXpSumNumber.ToString();
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpText);
        }
    }

    public void IncrementCoinAction()
    {
        // The int fields are widened to double to match the coroutine's parameters.
        StartCoroutine(AnimateIncrementCoinNumberAfterGameMenu(previousCoinNumber, currentCoinNumber));
    }
    public IEnumerator AnimateIncrementCoinNumberAfterGameMenu(double old, double _new)
    {
        float part;
        // Each of the 30 steps advances by an equal share of the difference, e.g. 100 to 145 gives
        // part 1.5.
        part = (float)(_new - old) / 30;
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuCoinText);


        for (int i = 0; i < 30; i++)
        {
            int num;
            // Each step is computed from the step count rather than by adding part repeatedly, so
            // truncation does not build up. With part 1.5, step 1 shows 101 and step 30 shows 100
            // + 45 = 145.
            num = (int)((i + 1) * part);
            AfterGameMenuCoinText.text = (old + num).ToString();
            // The realtime wait ignores Time.timeScale, so the count-up still runs while the game
            // is paused; 30 × 0.022 s is about 0.66 s.
            yield return new WaitForSecondsRealtime(0.022f);
        }
        // Snaps the label to the exact target if float rounding left the last step short.
        if (int.Parse(AfterGameMenuCoinText.text) != _new)
            AfterGameMenuCoinText.text = (_new).ToString();
    }



    public void IncrementLevelAction()
    {
        // Forwards the level values stored by Init.
        StartCoroutine(AnimateIncrementLevelAfterGameMenu(levelNumberBefore, levelNumberAfter, levelParameterBefore, levelParameterAfter, maxLevelParameterBefore, maxLevelParameterAfter));
    }
    public IEnumerator AnimateIncrementLevelAfterGameMenu(int levelNumberBefore, int levelNumberAfter, int levelParameterBefore, int levelParameterAfter, int maxLevelParameterBefore, int maxLevelParameterAfter)
    {
        AfterGameMenuTopBarXpParameterSlider.minValue = 0;
        AfterGameMenuTopBarXpParameterSlider.maxValue = maxLevelParameterBefore;
        // Resets the bar to the pre-game state in case it was changed after Init.
        AfterGameMenuTopBarXpParameterSlider.value = levelParameterBefore;

        AfterGameMenuTopBarLevelNumberText.text = (levelNumberBefore).ToString();
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuTopBarLevelNumberText);


        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuTopBarXpPercentText);


        // An unchanged maximum is treated as staying on the same level, so only one fill phase
        // runs.
        if (maxLevelParameterBefore == maxLevelParameterAfter)
        {
            float part;
            // e.g. progress 40 to 100 gives part 1.0; step i shows 40 + (i + 1), ending at 100
            // after 60 × 0.05 s = 3 s.
            part = (float)(levelParameterAfter - levelParameterBefore) / 60;


            for (int i = 0; i < 60; i++)
            {
                int num;
                num = (int)((i + 1) * part);
                AfterGameMenuTopBarXpParameterSlider.value = levelParameterBefore + num;
                AfterGameMenuTopBarXpPercentText.text = (((levelParameterBefore + num) * 100) / maxLevelParameterBefore).ToString() + "%";

                yield return new WaitForSecondsRealtime(0.05f);
            }

        }else
        {
            float part;
            // The first phase fills the rest of the old level up to its maximum.
            part = (float)(maxLevelParameterBefore - levelParameterBefore) / 60;

            for (int i = 0; i < 60; i++)
            {
                int num;
                num = (int)((i + 1) * part);
                AfterGameMenuTopBarXpParameterSlider.value = levelParameterBefore + num;
                AfterGameMenuTopBarXpPercentText.text = (((levelParameterBefore + num) * 100) / maxLevelParameterBefore).ToString() + "%";

                yield return new WaitForSecondsRealtime(0.05f);
            }


            // Forces the bar to full at 100% before it switches to the new level.
            if (AfterGameMenuTopBarXpParameterSlider.value != maxLevelParameterBefore)
            {
                AfterGameMenuTopBarXpParameterSlider.value = maxLevelParameterBefore;
                AfterGameMenuTopBarXpPercentText.text = (100).ToString() + "%";
            }

            // The second phase runs on the new level's range, starting from empty and showing the
            // new level number.
            AfterGameMenuTopBarXpParameterSlider.maxValue = maxLevelParameterAfter;
            AfterGameMenuTopBarXpParameterSlider.value = 0;
            AfterGameMenuTopBarLevelNumberText.text = (levelNumberAfter).ToString();

            float part2;
            // e.g. levelParameterAfter 30 gives part 0.5, and the bar ends at (int)(60 × 0.5) =
            // 30.
            part2 = (float)levelParameterAfter / 60;

            for (int i = 0; i < 60; i++)
            {
                int num;
                num = (int)((i + 1) * part2);
                AfterGameMenuTopBarXpParameterSlider.value = num;
                AfterGameMenuTopBarXpPercentText.text = ((num * 100) / maxLevelParameterAfter).ToString() + "%";

                yield return new WaitForSecondsRealtime(0.05f);
            }
        }


        // The final snap to the exact target also covers the same-level branch, whose loop can end
        // short after truncation.
        if (AfterGameMenuTopBarXpParameterSlider.value != levelParameterAfter)
        {
            AfterGameMenuTopBarXpParameterSlider.value = levelParameterAfter;
            AfterGameMenuTopBarXpPercentText.text = ((levelParameterAfter * 100) / maxLevelParameterAfter).ToString() + "%";
        }
    }
}
