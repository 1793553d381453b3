/*
 * Records, for pairs of tile indexes, the direction of a move from the first to the second, as a
 * map from source index to a map from target index to direction.
 */
using System.Collections.Generic;

namespace Elvevan.Match3hexa
{
    public class Moves : Dictionary<int, Dictionary<int, Moves.Direction>>
    {
        public enum Direction
        {
            None,
            Atas,
            Bawah,
            KiriAtas,
            KananAtas,
            KiriBawah,
            KananBawah
        }

        public Moves() : base()
        {
        }

        public void AddMove(int from, int to, Direction direction)
        {
            if (!this.ContainsKey(from))
            {
                this.Add(from, new Dictionary<int, Direction>());
            }

            // Assigning through the indexer means adding the same pair again replaces the earlier
            // direction instead of throwing.
            this[from][to] = direction;
        }

        public Direction GetDirection(int from, int to)
        {
            // Any failed lookup, such as a missing source or target, yields None, which
            // TileController.setDirection shows as no arrow.
            try
            {
                return this[from][to];
            }
            catch
            {
                return Direction.None;
            }
        }
    }
}
