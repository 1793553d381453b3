/*
 * Shows a star rating prompt and routes the player by the chosen rating. RenderStar changes only
 * the stars between the old and new count, so the star images must start in the full state that
 * currentStarCount of 5 assumes. Every button press reports the current rating on the message bus;
 * on submit, ratings above three open the store page and lower ones open a feedback mail draft.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WReviewApp : MonoBehaviour
{
    /// <summary>
    /// The 5 is only initial capacity; RenderStar reads stars[i - 1] up to the requested count, so
    /// the list needs an entry for every star that can be chosen.
    /// </summary>
    public List<GameObject> stars = new List<GameObject>(5);

    public Sprite starImage;
    public Sprite blankStarImage;

    private int currentStarCount = 5;

    const string subject = "Home Makeover 4 - Rating ";
    const string messageBody = "Our aim is to provide the best for our players. Please tell us what you dislike from our game. We would also be very pleased if you also provide us improvements and features we can add to this game.";

    void Start()
    {
        foreach (GameObject star in stars)
        {
            star.tag = "star";
        }
    }

    void Update()
    {
    }

    public void RenderStar(int starCount)
    {
        // Example: going from 5 to 2 blanks indexes 4, 3 and 2; going from 2 to 4 fills indexes 2
        // and 3. An equal count changes nothing because both loops are empty.
        if (currentStarCount > starCount)
        {
            for (int i = currentStarCount; i > starCount; i--)
            {
                stars[i - 1].GetComponent<Image>().sprite = blankStarImage;
            }
        }
        else
        {
            for (int i = currentStarCount + 1; i <= starCount; i++)
            {
                stars[i - 1].GetComponent<Image>().sprite = starImage;
            }
        }

        currentStarCount = starCount;
    }

    public int GetCurrentStar()
    {
        return currentStarCount;
    }

    public void OnButtonClick(string message)
    {
        SoundManager.PlaySFX("button_click");

        // Sent before the switch, so any button message reports the rating, not just submit.
        Core.Instance.messageBus.Send("RATE_APP", new object[] { currentStarCount });
        
        switch (message)
        {
            case "submit":
                // Ratings 4 and 5 go to the store page; 1 to 3 go to mail.
                if (GetCurrentStar() > 3)
                {
                    Application.OpenURL("market://details?id=air.com.meldazo.hmfourfree");
                }
                else
                {
                    // EscapeDataString percent-encodes the subject and body so spaces and the star
                    // character survive inside the mailto link.
                    Application.OpenURL("mailto:support@gamestudio.example?subject=" + System.Uri.EscapeDataString(subject + GetCurrentStar() + "★") + "&body=" + System.Uri.EscapeDataString(messageBody));
                }
                break;

            default:
                break;
        }
    }
}
