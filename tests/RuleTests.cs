/*
 * Checks the scoring and turn rules through the same Game driver: how fallen pins count, the drop
 * from over fifty, misses that put players out, and the limits on player count, throw power and
 * zoom. Each test builds its own Game at level 1, scripts throws with Start, Turn, Throw and
 * Board, and asserts on printed labels or Main fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the gameplay rests on, through the example host.</summary>
public class RuleTests
{
    /// <summary>
    /// Pins 3 and 5 together score their count, 2, not their numbers. A throw that topples nothing
    /// prints Miss!.
    /// </summary>
    [Theory]
    [InlineData(new[] { 3, 5 }, "\"2 points!\"")]
    [InlineData(new int[0], "\"Miss!\"")]
    public void Several_fallen_pins_score_their_count_and_none_is_a_miss(int[] pins, string message)
    {
        var game = new Game(1);
        game.Start(1);
        Assert.Contains("label " + message, game.Throw(pins));
    }

    [Fact]
    public void Total_over_fifty_drops_back_to_twenty_five()
    {
        var game = new Game(1);
        game.Start(1);
        // Four turns on pin 12 make 48. A further 7 would make 55, which is over 50, so the total
        // falls to 25.
        for (int i = 0; i < 4; i++)
            game.Turn(12);
        game.Throw(7);
        Assert.Contains("Player1 in: 12 24 36 48 25 -", game.Board());
    }

    [Fact]
    public void Scoreboard_moves_on_a_column_each_round_with_X_for_a_miss()
    {
        var game = new Game(1);
        game.Start(2);
        game.Turn(7);
        game.Throw();
        string board = game.Board();
        Assert.Contains("label \"7\" 748,154", board);
        Assert.Contains("label \"X\" 748,207", board);
        Assert.Contains("label \"\" 809,154", board);
    }

    [Fact]
    public void Three_misses_in_a_row_put_a_player_out_and_later_turns_skip_him()
    {
        var game = new Game(1);
        game.Start(3);
        // Each round the first two players topple pin 1 and the third misses, so after three
        // rounds he has missed three times in a row. The two further turns bring play round to his
        // seat again.
        for (int round = 0; round < 3; round++)
        {
            game.Turn(1);
            game.Turn(1);
            game.Turn();
        }
        game.Turn(1);
        game.Turn(1);
        Assert.Equal(new[] { true, true, false }, game.Main.playerActive);
        Assert.Equal(1, game.Main.activePlayer);
        Assert.Contains("label \"Player3\" 165,261 #808080", game.Do("press Tab\nframes 1\nshow\nrelease Tab\nframes 1"));
    }

    [Fact]
    public void Last_player_left_of_several_wins()
    {
        var game = new Game(1);
        game.Start(2);
        // The second player misses on each of his three turns, so after the third only the first
        // player is left.
        game.Turn(1);
        game.Turn();
        game.Turn(1);
        game.Turn();
        game.Turn(1);
        game.Throw();
        game.Board();
        Assert.Equal("Winner", game.Main.step);
        Assert.Equal(1, game.Main.winner);
    }

    [Fact]
    public void Lone_player_out_goes_to_the_final_scoreboard_and_a_new_game_sets_every_pin_back()
    {
        var game = new Game(1);
        game.Start(1);
        game.Do("topple 4\nframes 26");
        game.Turn();
        game.Turn();
        Assert.Contains("label \"Miss! You're out.\"", game.Throw());
        Assert.Contains("label \"Player1\" 165,154 #808080", game.Board());
        Assert.True(game.Main.finalScoreBoard);
        game.Do("tap Return\ntap Return");
        Assert.Equal("Walking", game.Main.step);
        Assert.All(GameObject.FindGameObjectsWithTag("pin"), pin => Assert.Equal(0, pin.transform.position.y));
    }

    [Fact]
    public void Player_count_stays_between_one_and_maxPlayers_and_Back_goes_to_the_menu()
    {
        var game = new Game(1);
        // The down arrow and the button at 130,450 cannot take the count below 1. Eight raises, by
        // key and by the button at 130,260, stop at 6.
        game.Do("tap S\ntap DownArrow\nclick 130 450");
        Assert.Equal(1, game.Main.playerAmountTemp);
        game.Do(string.Concat(Enumerable.Repeat("tap UpArrow\nclick 130 260\n", 4)));
        Assert.Equal(6, game.Main.playerAmountTemp);
        Assert.Contains("level 0", game.Do("click 920 75"));
    }

    [Fact]
    public void Throw_let_go_before_the_trigger_power_is_cancelled()
    {
        var game = new Game(1);
        game.Start(1);
        // A Mouse Y of 5 for five frames stays below the trigger power, so letting go cancels the
        // throw and applies no force.
        game.Do("press Mouse0\npress Mouse1\nframes 1\naxis Mouse Y 5\nframes 5\nrelease Mouse0\nrelease Mouse1\naxis Mouse Y 0\nframes 1");
        Assert.Equal("Walking", game.Main.step);
        Assert.False(game.Main.thrown);
        Assert.Equal(Vector3.zero, game.Main.moelkky.rigidbody.force);
    }

    [Fact]
    public void Camera_zoom_stays_between_start_and_maxZoom_and_is_pulled_in_while_its_view_is_blocked()
    {
        var game = new Game(1);
        game.Start(1);
        Assert.Contains("camera z -3.00", game.Do("axis Mouse ScrollWheel -1\nframes 20\nshow"));
        Assert.Contains("camera z 1.00", game.Do("axis Mouse ScrollWheel 1\nframes 60\naxis Mouse ScrollWheel 0\nshow"));
        // Walking forward 30 frames and turning with Mouse X 36 blocks the camera's view, which
        // pulls it in from -3.00 to -2.62.
        game.Do("axis Mouse ScrollWheel -1\nframes 60\naxis Mouse ScrollWheel 0\npress W\nframes 30\nrelease W\naxis Mouse X 36\nframes 1\naxis Mouse X 0");
        Assert.Contains("camera z -2.62", game.Do("show"));
    }

    [Fact]
    public void Slow_impact_plays_quieter() =>
        Assert.Contains("at volume 0.25", new Game(1).Do("hit Pin3 Moelkky 0.5"));

    [Fact]
    public void Collision_with_neither_pin_nor_stick_is_silent() =>
        Assert.Equal("", new Game(1).Do("hit Pin3 Ground 3"));
}
