/*
 * Draws one board tile and plays its animations. A color index picks the sprite of the child named
 * "isi", a move direction rotates the child "arrow_container", and Animator states play highlight,
 * idle and destruction. A color of -1 means the tile is empty, and AnimateHancur switches to it as
 * soon as the destruction animation starts.
 */
using UnityEngine;

namespace Elvevan.Match3hexa
{
    public class TileController : MonoBehaviour
    {
        public Sprite[] availableSprites;

        /// <summary>
        /// -1 marks an empty tile. Any other value indexes availableSprites, so it must be between
        /// 0 and the array length minus one, or the lookup throws. Color 0 is the one the game data
        /// controller counts as honey.
        /// </summary>
        private int tileColor = -1;
        public void SetTileColor(int tileColor)
        {
            this.tileColor = tileColor;
            if (tileColor != -1)
            {
                this.transform.Find("isi").GetComponent<SpriteRenderer>().sprite = this.availableSprites[tileColor];
            }
            else
            {
                this.transform.Find("isi").GetComponent<SpriteRenderer>().sprite = null;
            }
        }

        public int GetTileColor()
        {
            return tileColor;
        }

        public void AnimateHighlight()
        {
            this.GetComponent<Animator>().Play("Highlight");
        }

        public void setDirection(Moves.Direction direction)
        {
            // None hides the arrow and returns before any rotation is applied.
            if (direction == Moves.Direction.None)
            {
                this.transform.Find("arrow_container").transform.gameObject.SetActive(false);
                return;
            }

            // The angles step by 60 degrees around the six hex neighbours, measured
            // counter-clockwise from pointing right: 30 for KananAtas, 90 for Atas, up to 330 for
            // KananBawah. Bawah, for example, points straight down at 270.
            float rotationDegree = 0;
            switch (direction)
            {
                case Moves.Direction.KananAtas:
                    {
                        rotationDegree = 30;
                        break;
                    }
                case Moves.Direction.Atas:
                    {
                        rotationDegree = 90;
                        break;
                    }
                case Moves.Direction.KiriAtas:
                    {
                        rotationDegree = 150;
                        break;
                    }
                case Moves.Direction.KiriBawah:
                    {
                        rotationDegree = 210;
                        break;
                    }
                case Moves.Direction.Bawah:
                    {
                        rotationDegree = 270;
                        break;
                    }
                case Moves.Direction.KananBawah:
                    {
                        rotationDegree = 330;
                        break;
                    }
            }

            this.transform.Find("arrow_container").transform.gameObject.SetActive(true);
            // Sets the world rotation, so the arrow's angle does not depend on any rotation of its
            // parents.
            this.transform.Find("arrow_container").transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationDegree));
        }

        public void AnimateIdle()
        {
            this.GetComponent<Animator>().Play("Idle");
        }

        public void AnimateHancur()
        {
            // The color is cleared at once, so GetTileColor reports the tile as empty while the
            // destruction animation is still playing.
            this.tileColor = -1;
            this.GetComponent<Animator>().Play("Hancur");
        }

        public void Bunuh()
        {
            // Unity destroys the object at the end of the current frame, not during this call.
            Object.Destroy(this.gameObject);
        }
    }
}
