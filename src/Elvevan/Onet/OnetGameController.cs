using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Elvevan.Onet
{
    /// <summary>
    /// A pair of cards that can be joined now: the hint and the tutorial point at it.
    /// </summary>
    public struct PossibleMove
    {
        public int originId;
        public int targetId;
    }

    /// <summary>
    /// The tile-connect board. A board is the text asset "Onet/level_N": rows of card values split by spaces,
    /// 0 = no card, 1000 + ChestID = a chest card; a card's id is row * columns + column. Two equal cards go when
    /// a path with at most two turns joins them through empty cells and the ring around the board; a tap on a
    /// card calls SelectCard. A board with no pair left is shuffled; the round ends when it is empty.
    /// </summary>
    public class OnetGameController : MonoBehaviour
    {
        public event Action<bool> GameReadyEvent;
        public event Action<bool> GamePausedEvent;
        public event Action<List<int>, int> CardsBombed;
        public event Action<int> GameEnded;
        public event Action<int, int, int, Direction[]> CardsMatched;
        public event Action<bool> BombStateChanged;

        public PossibleMove possibleMove;

        public bool IsGameReady { get; private set; }
        public bool IsPaused { get; private set; }
        public int TotalCardsDestroyedCount { get; private set; }
        public int TotalPlayingCards { get; private set; }

        int columns, rows, selected = -1, chest;
        int[] contents = new int[0];
        GameObject[] cards = new GameObject[0];
        bool hintShowing, bombEnabling;

        public void StartGame(string board)
        {
            StopAllCoroutines();
            foreach (var card in cards.Where(c => c != null)) Destroy(card);
            var lines = Resources.Load<TextAsset>("Onet/" + board).text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            contents = lines.SelectMany(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Select(int.Parse).ToArray();
            rows = lines.Length;
            columns = contents.Length / rows;
            cards = new GameObject[contents.Length];
            var prefab = Resources.Load<GameObject>("Onet/Card");
            for (int id = 0; id < contents.Length; id++)
            {
                if (contents[id] == 0) continue;
                cards[id] = Instantiate(prefab, transform);
                cards[id].name = "card_" + id;
                cards[id].transform.localPosition = new Vector3(id % columns, -(id / columns), 0f);
            }
            TotalPlayingCards = cards.Count(c => c != null);
            TotalCardsDestroyedCount = chest = 0;
            selected = -1;
            IsGameReady = hintShowing = false;
            CheckBoard();
            StartCoroutine(GetReady());
        }

        IEnumerator GetReady()
        {
            // The cards are dealt.
            yield return new WaitForSeconds(0.5f);
            IsGameReady = true;
            GameReadyEvent?.Invoke(true);
        }

        void ShowCard(int id)
        {
            cards[id].GetComponent<Image>().sprite = Resources.Load<Sprite>("Onet/Cards/" + contents[id]);
            cards[id].transform.Find("selected").gameObject.SetActive(id == selected);
            cards[id].transform.Find("hint").gameObject.SetActive(hintShowing && (id == possibleMove.originId || id == possibleMove.targetId));
        }

        /// <summary>
        /// A tap on a card: selects it, or joins it with the selected card when they are equal and a path of at
        /// most two turns is free; else the tapped card becomes the selected one. In bomb mode the card goes with
        /// its twin.
        /// </summary>
        public void SelectCard(int id)
        {
            if (!IsGameReady || IsPaused || cards[id] == null) return;
            int origin = selected;
            if (bombEnabling)
            {
                int twin = Enumerable.Range(0, contents.Length).First(i => i != id && contents[i] == contents[id]);
                int content = Remove(id, twin);
                CardsBombed?.Invoke(new List<int> { id, twin }, content);
                CheckBoard();
                return;
            }
            var path = origin >= 0 && origin != id && contents[origin] == contents[id] ? FindPath(origin, id) : null;
            selected = origin == id || path != null ? -1 : id;
            if (path != null)
            {
                int content = Remove(origin, id);
                CardsMatched?.Invoke(origin, id, content, path);
                CheckBoard();
                return;
            }
            if (origin >= 0) ShowCard(origin);
            ShowCard(id);
        }

        int Remove(int a, int b)
        {
            int content = contents[a];
            if (content >= 1000) chest = content;
            if (selected == a || selected == b) selected = -1;
            foreach (int id in new[] { a, b })
            {
                hintShowing &= id != possibleMove.originId && id != possibleMove.targetId;
                Destroy(cards[id]);
                cards[id] = null;
                contents[id] = 0;
            }
            TotalCardsDestroyedCount += 2;
            return content;
        }

        /// <summary>
        /// After cards went: the round ends on an empty board; a board with no pair left is shuffled.
        /// </summary>
        void CheckBoard()
        {
            if (TotalCardsDestroyedCount >= TotalPlayingCards)
            {
                EndGame(chest);
                return;
            }
            if (!hintShowing && !FindMove())
            {
                // The cards left swap places until a pair can be joined.
                var ids = Enumerable.Range(0, contents.Length).Where(i => contents[i] != 0).ToList();
                do
                {
                    var mixed = ids.Select(i => contents[i]).OrderBy(c => UnityEngine.Random.value).ToList();
                    for (int k = 0; k < ids.Count; k++) contents[ids[k]] = mixed[k];
                }
                while (!FindMove());
            }
            for (int id = 0; id < cards.Length; id++)
            {
                if (cards[id] != null) ShowCard(id);
            }
        }

        bool FindMove()
        {
            for (int a = 0; a < contents.Length; a++)
            {
                for (int b = a + 1; b < contents.Length; b++)
                {
                    if (contents[a] != 0 && contents[a] == contents[b] && FindPath(a, b) != null)
                    {
                        possibleMove = new PossibleMove { originId = a, targetId = b };
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The steps of a path from a to b with at most two turns: a line, a line across, a line to b, through
        /// empty cells or the ring around the board; null when there is none.
        /// </summary>
        Direction[] FindPath(int a, int b)
        {
            int ax = a % columns, ay = a / columns, bx = b % columns, by = b / columns;
            for (int x = -1; x <= columns; x++)
            {
                if (Free(ax, ay, x, ay, b) && Free(x, ay, x, by, b) && Free(x, by, bx, by, b))
                    return Steps(ax, ay, x, ay).Concat(Steps(x, ay, x, by)).Concat(Steps(x, by, bx, by)).ToArray();
            }
            for (int y = -1; y <= rows; y++)
            {
                if (Free(ax, ay, ax, y, b) && Free(ax, y, bx, y, b) && Free(bx, y, bx, by, b))
                    return Steps(ax, ay, ax, y).Concat(Steps(ax, y, bx, y)).Concat(Steps(bx, y, bx, by)).ToArray();
            }
            return null;
        }

        /// <summary>
        /// True when the cells after (x1, y1) up to (x2, y2) are empty, but for the target card at the very end.
        /// </summary>
        bool Free(int x1, int y1, int x2, int y2, int target)
        {
            while (x1 != x2 || y1 != y2)
            {
                x1 += Math.Sign(x2 - x1);
                y1 += Math.Sign(y2 - y1);
                bool outside = x1 < 0 || y1 < 0 || x1 >= columns || y1 >= rows;
                if (!outside && contents[y1 * columns + x1] != 0 && !(x1 == x2 && y1 == y2 && y1 * columns + x1 == target)) return false;
            }
            return true;
        }

        static IEnumerable<Direction> Steps(int x1, int y1, int x2, int y2)
        {
            for (int n = Math.Abs(x2 - x1); n > 0; n--) yield return x2 > x1 ? Direction.Right : Direction.Left;
            for (int n = Math.Abs(y2 - y1); n > 0; n--) yield return y2 > y1 ? Direction.Down : Direction.Up;
        }

        public bool IsHintShowing()
        {
            return hintShowing;
        }

        public void ShowHint()
        {
            hintShowing = true;
            ShowCard(possibleMove.originId);
            ShowCard(possibleMove.targetId);
        }

        public void SetBombEnabled(bool enabled)
        {
            bombEnabling = enabled;
            BombStateChanged?.Invoke(enabled);
        }

        public bool IsBombEnabling()
        {
            return bombEnabling;
        }

        public void PauseGame()
        {
            IsPaused = true;
            GamePausedEvent?.Invoke(true);
        }

        public void UnpauseGame()
        {
            IsPaused = false;
            GamePausedEvent?.Invoke(false);
        }

        /// <summary>
        /// Ends the round: -1 for a time-out, 1000 + ChestID when a chest was won, else 0.
        /// </summary>
        public void EndGame(int result)
        {
            IsGameReady = false;
            GameEnded?.Invoke(result);
        }

        public GameObject GetCard(int id)
        {
            return cards[id];
        }
    }
}
