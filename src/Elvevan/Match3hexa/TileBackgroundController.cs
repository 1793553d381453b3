/*
 * Declares the named positions a hexagonal tile background can take and the sprite slots assigned
 * to it through serialized public fields.
 */
using UnityEngine;

namespace Elvevan.Match3hexa
{
    public class TileBackgroundController : MonoBehaviour
    {
        /// <summary>
        /// The values run from 0 for KiriAtas to 12 for Biasa3 in declaration order, so reordering
        /// the members changes any stored numbers.
        /// </summary>
        public enum SpriteNames : int
        {
            KiriAtas,
            AtasGenap,
            AtasGanjil,
            KananAtas,
            Kiri,
            Kanan,
            KiriBawah,
            BawahGenap,
            BawahGanjil,
            KananBawah,
            Biasa1,
            Biasa2,
            Biasa3
        }

        public Sprite spriteKiriAtas;
        public Sprite spriteAtasGanjil;
        public Sprite spriteAtasGenap;

        public Sprite spriteKiri;

        public Sprite spriteBiasa1;
        public Sprite spriteBiasa2;
        public Sprite spriteBiasa3;

        public Sprite spriteTengah;

        public void setSprite(SpriteNames posisi)
        {
        }
    }
}
