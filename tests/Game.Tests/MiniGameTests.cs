/*
 * Component tests that build game objects directly, without booting the game, and move time
 * forward through PlayerLoop to check the timer, dialog, notice and the hex and Onet boards. Each
 * test starts with PlayerLoop.Reset so frames and time begin from a known point. It then wires
 * event listeners into counters or lists before acting, and asserts on those counts together with
 * transforms and component state.
 */
using System.Collections.Generic;
using System.Linq;
using Elvevan.Match3hexa;
using Elvevan.Onet;
using Elvevan.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests : GameTest
{
    [Fact]
    public void GameTimerFiresEmptyWhenItRunsDownAndFullWhenItRunsUp()
    {
        PlayerLoop.Reset();
        var timer = new GameObject("timer").AddComponent<GameTimerController>();
        int full = 0, empty = 0;
        timer.TimerFullEvent.AddListener(() => full++);
        timer.TimerEmptyEvent.AddListener(() => empty++);
        timer.setMaxValue(1.5f);
        timer.setValue(1.5f);
        timer.SetTimeScale(-1f);
        // Before StartTimer, a second of loop time leaves the value at 1.5, so setting the scale
        // alone does not run the timer.
        PlayerLoop.Run(1);
        Assert.Equal(1.5f, timer.getValue());

        timer.StartTimer();
        PlayerLoop.Run(1);
        Assert.Equal(0, empty);
        // At scale -1 the 1.5 seconds are gone after two seconds of running; the value stops at 0
        // and TimerEmptyEvent fires once.
        PlayerLoop.Run(1);
        Assert.Equal((1, 0f), (empty, timer.getValue()));

        // Counting up from 0, AddTime gives 1.4, and one second at 0.5 would reach 1.9, so the
        // value stops at the 1.5 maximum and TimerFullEvent fires.
        timer.SetTimeScale(0.5f);
        timer.AddTime(1.4f);
        PlayerLoop.Run(1);
        Assert.Equal((1, 1, 1.5f), (empty, full, timer.getValue()));
        // A stopped timer ignores its scale and keeps 1.5.
        timer.StopTimer();
        timer.SetTimeScale(-1f);
        PlayerLoop.Run(1);
        Assert.Equal(1.5f, timer.getValue());
    }

    [Fact]
    public void DialogClosesOnEscapeOnlyWhenAllowedAndWithoutAWindowToo()
    {
        PlayerLoop.Reset();
        var dialog = new GameObject("dialog");
        var window = new GameObject("window");
        window.transform.SetParent(dialog.transform);
        var controller = dialog.AddComponent<DialogController>();
        int opened = 0, closed = 0;
        controller.openEvent.AddListener(() => opened++);
        controller.closedEvent.AddListener(() => closed++);

        // Show fires openEvent and grows the child window to scale one within half a second;
        // Escape then deactivates the dialog, fires closedEvent once and leaves the window at
        // scale one.
        controller.Show();
        PlayerLoop.Run(0.5f);
        Assert.Equal((1, Vector3.one), (opened, window.transform.localScale));
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Run(0.5f);
        Assert.Equal((false, 1, Vector3.one), (dialog.activeSelf, closed, window.transform.localScale));

        // With back-closing turned off, Escape leaves the dialog open.
        controller.SetClosableByPressingBack(false);
        controller.Show();
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Run(0.5f);
        Assert.True(dialog.activeSelf);

        // A dialog with no child window still closes on Escape, and within a single frame.
        var bare = new GameObject("bare").AddComponent<DialogController>();
        bare.Show();
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Frame();
        Assert.False(bare.gameObject.activeSelf);
    }

    [Fact]
    public void NoticeShownAgainMidwayGrowsToItsOwnScaleAndHideTakesItAway()
    {
        PlayerLoop.Reset();
        var notice = new GameObject("notice").AddComponent<Elvevan.HM4.Onet.NotificationController>();
        // Showing again one frame in, while the notice is still growing, still ends at scale one;
        // Hide right after a Show deactivates it at once and resets its scale to one.
        notice.Show();
        PlayerLoop.Frame();
        notice.Show();
        PlayerLoop.Run(0.5f);
        Assert.Equal(Vector3.one, notice.transform.localScale);
        notice.Show();
        PlayerLoop.Frame();
        notice.Hide();
        Assert.Equal((false, Vector3.one), (notice.gameObject.activeSelf, notice.transform.localScale));
    }

    static TileController Tile(int index) => GameObject.Find("tile_" + index).GetComponent<TileController>();

    [Fact]
    public void HexBoardRemovesADragOverThreeNeighboursOfOneColourAndRefillsFromAbove()
    {
        PlayerLoop.Reset();
        var board = new GameObject("board").AddComponent<Match3HexagonalController>();
        var executed = new List<TilesExecutionEventArgument>();
        int honey = 0, bombs = 0;
        board.tilesExecutedEvent.AddListener(executed.Add);
        board.honeyReceivedEvent.AddListener(() => honey++);
        board.bombUsedEvent.AddListener(() => bombs++);
        // A 10 by 8 board gives 80 tiles, each with its own collider, and is ready after half a
        // second.
        board.GenerateBoard(10, 8);
        PlayerLoop.Run(0.5f);
        Assert.True(board.isGameReady());
        Assert.Equal(80, Enumerable.Range(0, 80).Count(i => GameObject.Find("tile_collider_" + i) != null));

        foreach (int i in new[] { 57, 48, 59 }) Tile(i).SetTileColor(0);
        foreach (int i in new[] { 58, 49, 47 }) Tile(i).SetTileColor(1);
        var above = Tile(47);
        // 57 and 59 are not neighbours, 58 has another colour, two tiles are not a match.
        foreach (int i in new[] { 57, 59, 58, 48 }) board.TouchTile(i);
        board.ReleaseTouch();
        // Going back to 57 takes 48 off the chain; 59 is a neighbour of 48.
        foreach (int i in new[] { 57, 48, 57, 48, 59 }) board.TouchTile(i);
        board.ReleaseTouch();
        PlayerLoop.Run(1);

        // Only the second drag counts, as one match of three colour-0 tiles giving one honey each;
        // tile 47 falls into the emptied slot and is renamed tile_57, and the refill leaves all 80
        // slots coloured.
        var match = Assert.Single(executed);
        Assert.Equal(new[] { 57, 48, 59 }, match.tileIndexes);
        Assert.Equal(new[] { 0, 0, 0 }, match.tileColors);
        Assert.Equal(3, honey);
        Assert.Equal("tile_57", above.name);
        Assert.Equal(80, Enumerable.Range(0, 80).Count(i => Tile(i).GetTileColor() >= 0));

        board.SetBombEnabled(true);
        board.TouchTile(0);
        PlayerLoop.Run(1);
        // A bomb on corner tile 0 of the 10-wide board takes 0, 1, 10 and 11.
        Assert.Equal(new[] { 0, 1, 10, 11 }, executed[1].tileIndexes.OrderBy(i => i));
        Assert.Equal(1, bombs);
    }

    [Fact]
    public void OnetJoinsEqualCardsOnlyByAPathOfAtMostTwoTurns()
    {
        PlayerLoop.Reset();
        var board = new GameObject("board").AddComponent<OnetGameController>();
        var matched = new List<(int, int, int, Direction[])>();
        board.CardsMatched += (a, b, content, path) => matched.Add((a, b, content, path));
        board.StartGame("level_1");
        PlayerLoop.Run(1);
        Assert.True(board.IsGameReady);

        // level_1: 1 at 0 and 11 needs three turns round card 4 at 5; 2 and 3 differ.
        foreach (int id in new[] { 0, 11, 1, 2 }) board.SelectCard(id);
        Assert.Empty(matched);
        // 3 joins its neighbour 2; the 4s go round the right side; then the 1s join over the top.
        board.SelectCard(3);
        board.SelectCard(5);
        board.SelectCard(17);
        board.SelectCard(0);
        board.SelectCard(11);
        const Direction U = Direction.Up, D = Direction.Down, L = Direction.Left, R = Direction.Right;
        // Each entry holds the two cards, their content and the unit steps between them: the
        // neighbours need one step, and both longer paths turn twice, R to D to L and U to R to D.
        Assert.Equal((2, 3, 3), (matched[0].Item1, matched[0].Item2, matched[0].Item3));
        Assert.Equal(new[] { R }, matched[0].Item4);
        Assert.Equal(new[] { R, D, D, L }, matched[1].Item4);
        Assert.Equal(new[] { U, R, R, R, R, R, D, D }, matched[2].Item4);
        Assert.Null(board.GetCard(0));
        Assert.Equal(6, board.TotalCardsDestroyedCount);
    }

    [Fact]
    public void OnetHintBombAndTheEmptyBoardEndTheRoundWithItsChest()
    {
        PlayerLoop.Reset();
        var board = new GameObject("board").AddComponent<OnetGameController>();
        var bombed = new List<int>();
        int ended = 0;
        board.CardsBombed += (ids, content) => bombed.AddRange(ids);
        board.GameEnded += result => ended = result;
        board.StartGame("level_1");
        PlayerLoop.Run(1);

        board.ShowHint();
        var hint = board.possibleMove;
        Assert.True(board.IsHintShowing());
        Assert.True(board.GetCard(hint.originId).transform.Find("hint").gameObject.activeSelf);
        // Playing the hinted pair clears the hint.
        board.SelectCard(hint.originId);
        board.SelectCard(hint.targetId);
        Assert.False(board.IsHintShowing());

        // A bomb pick while paused destroys nothing.
        board.PauseGame();
        board.SetBombEnabled(true);
        board.SelectCard(board.possibleMove.originId);
        Assert.Empty(bombed);
        board.UnpauseGame();
        while (board.TotalCardsDestroyedCount < board.TotalPlayingCards)
        {
            board.SetBombEnabled(true);
            board.SelectCard(board.possibleMove.originId);
        }
        // After the hinted pair, the other 22 cards all go to bombs; GameEnded then reports 1000
        // plus the bronze chest id, and the board is no longer ready.
        Assert.Equal(22, bombed.Count);
        Assert.Equal(1000 + (int)ChestID.Bronze, ended);
        Assert.False(board.IsGameReady);
    }
}
