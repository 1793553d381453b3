// Stand-in for Unity UI Extensions' HorizontalScrollSnap: keeps the paging settings set on it.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public GameObject NextButton;
        public GameObject PrevButton;
        public int pagesOffset;
        public bool UseFastSwipe;
    }
}
