using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Elvevan.Match3hexa
{
    /// <summary>
    /// The tiles that one move or one bomb removed: each tile's colour (0 = honey) and board index.
    /// </summary>
    public class TilesExecutionEventArgument
    {
        public int[] tileColors;
        public int[] tileIndexes;
    }

    /// <summary>
    /// The hexagonal honey board: columns of hexagons, even columns half a tile lower, index = row * width + column.
    /// A move is a drag through three or more neighbouring tiles of one colour: a touch on each tile's collider
    /// ("tile_collider_index") calls TouchTile, lifting the finger calls ReleaseTouch. The tiles go, the tiles above
    /// fall and new ones drop in; a board with no move left is shuffled. In bomb mode a touched tile goes with its
    /// neighbours.
    /// </summary>
    public class Match3HexagonalController : MonoBehaviour
    {
        public UnityEvent<TilesExecutionEventArgument> tilesExecutedEvent = new UnityEvent<TilesExecutionEventArgument>();
        public UnityEvent honeyReceivedEvent = new UnityEvent();
        public UnityEvent<bool> bomSetEnabledEvent = new UnityEvent<bool>();
        public UnityEvent bombUsedEvent = new UnityEvent();
        public UnityEvent gameReadyEvent = new UnityEvent();

        const int ColorCount = 5;
        const float AnimationTime = 0.3f;

        int width;
        TileController[] tiles;
        readonly Moves moves = new Moves();
        readonly List<int> chain = new List<int>();
        bool gameReady, bombEnabled, shuffling, busy, ended;

        public void GenerateBoard(int width, int height)
        {
            this.width = width;
            tiles = new TileController[width * height];
            var backgroundPrefab = Resources.Load<TileBackgroundController>("Match3Hexagonal/TileBackgroundController");
            for (int i = 0; i < tiles.Length; i++)
            {
                int col = i % width, row = i / width, upper = col % 2 == 0 ? row : row - 1;
                var background = Instantiate(backgroundPrefab, transform);
                background.name = "tile_background_" + i;
                background.transform.localPosition = Position(i);
                string edge = row == 0 ? "Atas" : row == height - 1 ? "Bawah" : "";
                string side = col == 0 ? "Kiri" : col == width - 1 ? "Kanan" : "";
                background.setSprite((TileBackgroundController.SpriteNames)System.Enum.Parse(typeof(TileBackgroundController.SpriteNames),
                    side != "" ? side + edge : edge != "" ? edge + (col % 2 == 0 ? "Genap" : "Ganjil") : "Biasa" + (1 + (row + col) % 3)));
                new GameObject("tile_collider_" + i).transform.SetParent(background.transform, false);

                Link(i, col, row - 1, height, Moves.Direction.Atas);
                Link(i, col, row + 1, height, Moves.Direction.Bawah);
                Link(i, col - 1, upper, height, Moves.Direction.KiriAtas);
                Link(i, col + 1, upper, height, Moves.Direction.KananAtas);
                Link(i, col - 1, upper + 1, height, Moves.Direction.KiriBawah);
                Link(i, col + 1, upper + 1, height, Moves.Direction.KananBawah);
            }
            ResetGame();
        }

        void Link(int from, int col, int row, int height, Moves.Direction direction)
        {
            if (col >= 0 && col < width && row >= 0 && row < height)
            {
                moves.AddMove(from, row * width + col, direction);
            }
        }

        Vector3 Position(int index)
        {
            int col = index % width;
            return new Vector3(col * 0.75f, -(index / width + (col % 2 == 0 ? 0.5f : 0f)) * 0.87f, 0f);
        }

        void Place(TileController tile, int index)
        {
            tiles[index] = tile;
            tile.name = "tile_" + index;
            tile.transform.localPosition = Position(index);
        }

        TileController NewTile()
        {
            var tile = Instantiate(Resources.Load<TileController>("Match3Hexagonal/TileController"), transform);
            tile.SetTileColor(Random.Range(0, ColorCount));
            tile.setDirection(Moves.Direction.None);
            return tile;
        }

        /// <summary>
        /// Deals a new board; the game is ready once the tiles have dropped in.
        /// </summary>
        public void ResetGame()
        {
            StopAllCoroutines();
            gameReady = busy = shuffling = ended = false;
            chain.Clear();
            for (int i = 0; i < tiles.Length; i++)
            {
                if (tiles[i] != null) tiles[i].Bunuh();
                Place(NewTile(), i);
            }
            Mix(false);
            StartCoroutine(GetReady());
        }

        IEnumerator GetReady()
        {
            yield return new WaitForSeconds(AnimationTime);
            gameReady = true;
            gameReadyEvent.Invoke();
        }

        /// <summary>
        /// The finger is on a tile: starts the chain, adds a same-coloured neighbour of its last tile, or takes
        /// the last tile off when the finger goes back to the one before. In bomb mode the tile and its neighbours go.
        /// </summary>
        public void TouchTile(int index)
        {
            if (!gameReady || ended || busy || shuffling) return;
            if (bombEnabled)
            {
                StartCoroutine(Execute(moves[index].Keys.Prepend(index).ToList(), true));
                return;
            }
            int last = chain.Count > 0 ? chain[chain.Count - 1] : -1;
            if (chain.Count > 1 && chain[chain.Count - 2] == index)
            {
                tiles[last].AnimateIdle();
                chain.RemoveAt(chain.Count - 1);
                tiles[index].setDirection(Moves.Direction.None);
            }
            else if (!chain.Contains(index) && (last < 0 || (moves.GetDirection(last, index) != Moves.Direction.None
                && tiles[index].GetTileColor() == tiles[last].GetTileColor())))
            {
                if (last >= 0) tiles[last].setDirection(moves.GetDirection(last, index));
                chain.Add(index);
                tiles[index].AnimateHighlight();
            }
        }

        /// <summary>
        /// The finger is lifted: a chain of three or more tiles is removed, unless the round ended meanwhile.
        /// </summary>
        public void ReleaseTouch()
        {
            var touched = chain.ToList();
            foreach (int i in touched)
            {
                tiles[i].AnimateIdle();
                tiles[i].setDirection(Moves.Direction.None);
            }
            chain.Clear();
            if (touched.Count >= 3 && !ended) StartCoroutine(Execute(touched, false));
        }

        IEnumerator Execute(List<int> indexes, bool bomb)
        {
            busy = true;
            var argument = new TilesExecutionEventArgument
            {
                tileIndexes = indexes.ToArray(),
                tileColors = indexes.Select(i => tiles[i].GetTileColor()).ToArray()
            };
            foreach (int i in indexes) tiles[i].AnimateHancur();
            if (bomb) bombUsedEvent.Invoke();
            tilesExecutedEvent.Invoke(argument);
            yield return new WaitForSeconds(AnimationTime);

            foreach (int i in indexes)
            {
                tiles[i].Bunuh();
                tiles[i] = null;
            }
            // The honey has flown to the counter.
            for (int n = argument.tileColors.Count(c => c == 0); n > 0; n--) honeyReceivedEvent.Invoke();
            // Per column, from the bottom up, the tiles left fall down and new ones fill the top.
            int height = tiles.Length / width;
            for (int col = 0; col < width; col++)
            {
                int free = height;
                for (int row = height - 1; row >= 0; row--)
                {
                    var tile = tiles[row * width + col];
                    tiles[row * width + col] = null;
                    if (tile != null) Place(tile, --free * width + col);
                }
                while (free > 0) Place(NewTile(), --free * width + col);
            }
            Mix(false);
            yield return new WaitForSeconds(AnimationTime);
            busy = false;
        }

        /// <summary>
        /// Shuffles the colours (at least once when forced) until three neighbouring tiles share one.
        /// </summary>
        void Mix(bool force)
        {
            while (force || !HasMatch())
            {
                force = false;
                var colors = tiles.Select(t => t.GetTileColor()).OrderBy(c => Random.value).ToList();
                for (int i = 0; i < tiles.Length; i++) tiles[i].SetTileColor(colors[i]);
            }
        }

        bool HasMatch()
        {
            var seen = new bool[tiles.Length];
            return Enumerable.Range(0, tiles.Length).Any(i => !seen[i] && GroupSize(i, seen) >= 3);
        }

        int GroupSize(int index, bool[] seen)
        {
            seen[index] = true;
            int size = 1;
            foreach (int next in moves[index].Keys)
            {
                if (!seen[next] && tiles[next].GetTileColor() == tiles[index].GetTileColor()) size += GroupSize(next, seen);
            }
            return size;
        }

        /// <summary>
        /// The shuffle orb: new places for the tiles' colours.
        /// </summary>
        public void ResetTiles()
        {
            StartCoroutine(Shuffle());
        }

        IEnumerator Shuffle()
        {
            shuffling = true;
            Mix(true);
            yield return new WaitForSeconds(AnimationTime);
            shuffling = false;
        }

        public void SetBombEnabled(bool enabled)
        {
            bombEnabled = enabled;
            bomSetEnabledEvent.Invoke(enabled);
        }

        public bool IsBombEnabled()
        {
            return bombEnabled;
        }

        /// <summary>
        /// Ends the round: the board stays ready (for a new round) but takes no more moves.
        /// </summary>
        public void EndGame()
        {
            ended = true;
        }

        public bool isGameReady()
        {
            return gameReady;
        }

        public bool IsShuffling()
        {
            return shuffling;
        }
    }
}
