using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The home's decor on screen: one container per category (named after its DecorID) with one child per option, of
/// which only the option in use is shown; and the cat's food bowl.
/// </summary>
public class DecorItemsController : MonoBehaviour
{
    public GameObject catFood;
    [NonSerialized]
    public GameObject[] decorItemContainers;

    void Awake()
    {
        decorItemContainers = Enum.GetNames(typeof(DecorID)).Select(n => transform.Find(n).gameObject).ToArray();
    }

    /// <summary>Shows one option of a category.</summary>
    public void ChangeDecor(int category, int option)
    {
        Transform container = decorItemContainers[category].transform;
        Transform shown = container.Find(option.ToString());
        foreach (Transform child in container)
        {
            child.gameObject.SetActive(child == shown);
        }
    }

    /// <summary>
    /// Shows the options of a comma list (DecorManager.GetVariants(), or a visited player's); categories it lacks show
    /// the original decor. False when some option is unknown to this version (that category shows the original).
    /// </summary>
    public bool RenderDecorItemsWithData(string variants)
    {
        bool allKnown = true;
        string[] options = string.IsNullOrEmpty(variants) ? new string[0] : variants.Split(',');
        for (int category = 0; category < decorItemContainers.Length; category++)
        {
            int option = 0;
            if (category < options.Length && (!int.TryParse(options[category], out option) || (option != 0 && DecorManager.GetRow(category, option) == null)))
            {
                allKnown = false;
                option = 0;
            }
            ChangeDecor(category, option);
        }
        return allKnown;
    }

    public void EmptyCatFood()
    {
        catFood.SetActive(false);
    }
}
