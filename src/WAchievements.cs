/*
 * Builds one row per achievement when the window starts, from the saved counters and the star
 * goals. Each row shows the achievement's name, its count against the next goal and one '*' per
 * goal reached.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The achievements: one row ("Home/AchievementItem") each with its count towards the next star and the stars reached.
/// </summary>
public class WAchievements : MonoBehaviour
{
    public Transform itemsContainer;

    void Start()
    {
        // Indexed by each AchievementID's integer value.
        int[] counters = SaveManager.playerData.achievementCounters;
        int[] goals = AchievementsManager.STAR_GOALS;
        foreach (AchievementID id in Enum.GetValues(typeof(AchievementID)))
        {
            int count = counters[(int)id];
            // Stars counts the goals already reached. With goals 10, 50 and 100 and a count of 60,
            // there are 2 stars and the progress reads 60/100.
            int stars = goals.Count(goal => count >= goal);
            GameObject row = Instantiate(Resources.Load<GameObject>("Home/AchievementItem"), itemsContainer, false);
            row.name = id.ToString();
            // A TitleCase id is shown as words: converted to snake_case, underscores turned into
            // spaces, then title-cased.
            row.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = Utilities.TitleCaseToSnakeCase(id.ToString()).Replace('_', ' ').ToTitleCase();
            // Once every goal is reached, the index is held at the last goal, so the text becomes,
            // for example, 120/100.
            row.transform.Find("Progress").GetComponent<TextMeshProUGUI>().text = count + "/" + goals[Math.Min(stars, goals.Length - 1)];
            row.transform.Find("Stars").GetComponent<TextMeshProUGUI>().text = new string('*', stars);
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        if (btnName == "close") GetComponent<WindowController>().CloseWindow();
    }
}
