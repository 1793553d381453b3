// Stand-in for the match-3 kit's LevelManager: the running level (THIS) and its ingredient objects.
using UnityEngine;

namespace Match3
{
    public class LevelManager : MonoBehaviour
    {
        public static LevelManager THIS;
        public GameObject[] ingrs;

        void Awake()
        {
            THIS = this;
        }
    }
}
