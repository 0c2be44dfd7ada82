/*
 * Checks each screen and action of the game by sending command lines through a Game and asserting
 * on the printed text or on fields of the player's Main component. Game(1) first clicks into level
 * 1, so most tests start at choosing players, and Start, Throw, Turn and Board chain the usual
 * key, mouse and frame sequences. The world is one static world, so each test builds its own Game
 * rather than sharing state.
 */
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, through the example host.</summary>
public class GameplayTests
{
    /// <summary>
    /// Each row runs one command on a fresh Game. The point 1000,750 lies away from the three
    /// buttons stacked at x 512 and opens level 3, and Escape on the menu quits like the third
    /// button.
    /// </summary>
    [Theory]
    [InlineData("click 512 300", "level 1")]
    [InlineData("click 512 420", "level 2")]
    [InlineData("click 512 540", "quit")]
    [InlineData("click 1000 750", "level 3")]
    [InlineData("tap Escape", "quit")]
    public void Menu_buttons_hotspot_and_escape(string command, string result) => Assert.Contains(result, new Game().Do(command));

    [Fact]
    public void Menu_shows_the_hover_texture_of_the_button_under_the_mouse()
    {
        // The mouse at 512,420 falls inside the asserted hover rectangle, x 358 to 665 and y 384
        // to 461, so only the second button swaps to its hover texture.
        string shown = new Game().Do("mouse 512 420\nframes 1\nshow");
        Assert.Contains("texture tex2Hover 358,384 307x77", shown);
        Assert.Contains("texture tex1Normal", shown);
    }

    [Fact]
    public void Instructions_button_hovers_and_it_and_escape_return_to_the_menu()
    {
        var game = new Game();
        game.Do("click 512 420");
        Assert.Contains("texture buttonHover", game.Do("mouse 920 690\nframes 1\nshow"));
        Assert.Contains("level 0", game.Do("click 920 690"));
        game.Do("click 512 420");
        Assert.Contains("level 0", game.Do("tap Escape"));
    }

    [Fact]
    public void ChoosePlayers_up_button_typed_names_and_start()
    {
        var game = new Game(1);
        // Seven backspaces empty "Player1", and only the first ten of Bartholomew's eleven letters
        // are kept. One backspace turns "Player2" into "Player" before B is added. The click at
        // 130,260 adds a third player whose default name stays, and 920,650 starts the game.
        game.Do("click 130 260\nclick 500 180\ntype \\b\\b\\b\\b\\b\\b\\bBartholomew\nframes 1\nclick 500 257\ntype \\bB\nframes 1\nclick 920 650");
        Assert.Equal(new[] { "Bartholome", "PlayerB", "Player3" }, game.Main.playerName);
        Assert.Equal("Walking", game.Main.step);
    }

    [Fact]
    public void Walking_moves_within_the_area_turns_zooms_and_shows_the_player()
    {
        var game = new Game(1);
        game.Start(1);
        // W and D held together for 60 frames move the player diagonally, and one frame of Mouse X
        // 9 is expected to leave him facing 45.
        string shown = game.Do("press W\npress D\nframes 60\nrelease W\nrelease D\naxis Mouse X 9\nframes 1\naxis Mouse X 0\nshow");
        Assert.Contains("player at 1.50,0.50,1.00 facing 45", shown);
        Assert.Contains("label \"Player1               0\"", shown);
        Assert.DoesNotContain("crosshair", shown);
        shown = game.Do("axis Mouse ScrollWheel 1\nframes 9\naxis Mouse ScrollWheel 0\nframes 20\nshow");
        Assert.Contains("camera z 0.60", shown);
        Assert.Contains("texture crosshair", shown);
    }

    [Fact]
    public void Throw_charges_turns_the_stick_throws_and_then_watches_the_pins()
    {
        var game = new Game(1);
        game.Start(1);
        game.Do("axis Mouse X 9\naxis Mouse ScrollWheel 1\nframes 1\naxis Mouse X 0\nframes 20\naxis Mouse ScrollWheel 0");
        // Power charged for 100 frames with Mouse Y at 30 is expected to stop at 100. Holding A
        // for three frames turns the stick, reported as turn 9.
        string shown = game.Do("press Mouse0\npress Mouse1\nframes 1\naxis Mouse Y 30\nframes 100\npress A\nframes 3\nrelease A\nshow");
        Assert.Equal(100, game.Main.pushPower);
        Assert.Contains("group 845,563 128x118", shown);
        Assert.Contains("camera z -3.00", shown);
        Assert.Contains("turn 9", shown);
        game.Do("axis Mouse Y 0\nframes 10\nrelease Mouse0\nrelease Mouse1\nframes 1");
        Rigidbody stick = game.Main.moelkky.rigidbody;
        // Expected force: 98.9 * 30 + 500 = 3467, within 0.5. Its vertical part is 0.3 of the
        // horizontal one.
        Assert.Equal(98.9 * 30 + 500, stick.force.magnitude, 0.5);
        Assert.Equal(0.3, stick.force.y / System.Math.Sqrt(stick.force.x * stick.force.x + stick.force.z * stick.force.z), 3);
        Assert.InRange(stick.torque.x, 661, 809);
        Assert.Contains("step Watching", game.Do("frames 50\nshow"));
        Assert.Contains("facing 0", game.Do("show"));
        Assert.Equal(0.8f, game.Main.zoom.offset, 3);
    }

    [Fact]
    public void One_fallen_pin_scores_its_number_and_blinks()
    {
        var game = new Game(1);
        game.Start(1);
        string shown = game.Throw(7);
        Assert.Contains("label \"7 points!\"", shown);
        Assert.Contains("label \"Player1               7\"", shown);
        Assert.Contains("pins fallen: 7; blinking: 7", shown);
    }

    [Fact]
    public void Scoreboard_follows_the_throw_and_Go_brings_the_next_player_in_with_pins_and_stick_back()
    {
        var game = new Game(1);
        game.Start(2);
        // The first of two players scores 7. On the board his row is white, and the next player's
        // row, 53 pixels lower, is red.
        game.Throw(7);
        string board = game.Board();
        Assert.Contains("label \"Player1\" 165,154 #FFFFFF", board);
        Assert.Contains("label \"7\" 809,154 #FFFFFF", board);
        Assert.Contains("label \"Player2\" 165,207 #CC1A1A", board);
        string next = game.Do("click 960 680\nshow");
        Assert.Contains("step Walking", next);
        Assert.Contains("label \"Player2               0\"", next);
        Assert.Contains("pins fallen:;", next);
        Assert.Equal(game.Main.transform, game.Main.moelkky.transform.parent);
        Assert.Equal(game.Main.transform.position, game.Main.moelkky.transform.position);
    }

    [Fact]
    public void Exactly_fifty_shows_the_winner_then_the_final_scoreboard_then_Return_chooses_players()
    {
        var game = new Game(1);
        game.Start(1);
        // Four turns on pin 12 make 48, and pin 2 then makes exactly 50.
        for (int i = 0; i < 4; i++)
            game.Turn(12);
        game.Throw(2);
        string shown = game.Board();
        Assert.Contains("step Winner", shown);
        Assert.Contains("label \"You are the winner!\"", shown);
        shown = game.Do("frames 200\nshow");
        Assert.Contains("step Results", shown);
        Assert.Contains("label \"50\" 748,154 #1AB21A", shown);
        game.Do("tap Return");
        Assert.Equal("ChoosePlayers", game.Main.step);
    }

    [Fact]
    public void Tab_shows_the_scoreboard_over_the_throw_and_the_throw_goes_on()
    {
        var game = new Game(1);
        game.Start(1);
        game.Do("press Mouse0\npress Mouse1\nframes 2\npress Tab\nframes 1");
        Assert.Contains("texture scoreBG", game.Do("show"));
        game.Do("release Tab\nframes 1");
        Assert.Equal("Throwing", game.Main.step);

        // Held while the stick still slides and while the scoreboard comes up, the throw keeps its pin and goes on.
        game.Do("axis Mouse Y 30\nframes 10\nrelease Mouse0\nrelease Mouse1\naxis Mouse Y 0\nframes 1");
        // A velocity set by hand keeps the stick moving, so the throw is still open when pin 7
        // falls 55 frames later. Clearing it lets the throw be scored with that pin.
        game.Main.moelkky.rigidbody.velocity = new Vector3(1, 0, 0);
        game.Do("frames 55\ntopple 7\npress Tab\nframes 30\nrelease Tab\nframes 1");
        game.Main.moelkky.rigidbody.velocity = Vector3.zero;
        Assert.Contains("7 points!", game.Do("frames 1\nshow"));
        game.Do("press Tab\nframes 100\nrelease Tab\nframes 1");
        Assert.Equal("Results", game.Main.step);
    }

    [Fact]
    public void Escape_opens_the_dialog_No_returns_and_Yes_goes_to_the_menu()
    {
        var game = new Game(1);
        game.Start(1);
        // The No button spans x 532 to 628 and y 384 to 448, so the click at 580,410 hits it.
        Assert.Contains("texture noNormal 532,384 96x64", game.Do("tap Escape\nshow"));
        game.Do("click 580 410");
        Assert.Equal("Walking", game.Main.step);
        game.Do("tap Escape\ntap Tab");
        Assert.Equal("Escape", game.Main.step);
        game.Do("click 580 410");
        Assert.Equal("Walking", game.Main.step);
        Assert.DoesNotContain("level", game.Do("click 440 410"));
        Assert.Contains("level 0", game.Do("tap Escape\nclick 440 410"));
    }

    [Fact]
    public void Pin_hitting_the_stick_plays_one_wood_clip_at_full_volume()
    {
        var game = new Game(1);
        // The pattern has no multiline option, so the assertion fails if a second play line
        // follows. The two hits must therefore yield one sound, and an impact speed of 3 gives
        // full volume.
        string heard = game.Do("hit Pin3 Moelkky 3\nhit Pin4 Moelkky 3").Trim();
        Assert.Matches("^play wood[123] at volume 1$", heard);
    }

    [Fact]
    public void Stick_fades_toward_the_pins_turns_opaque_away_from_them_and_returns_when_fallen()
    {
        var game = new Game(1);
        game.Start(1);
        // Facing the pins, the stick is drawn at 0.30 opacity. After Mouse X 36 turns the player
        // away, 40 frames bring it to nearly opaque.
        Assert.Contains("stick opacity 0.30", game.Do("frames 60\nshow"));
        game.Do("axis Mouse X 36\nframes 1\naxis Mouse X 0\nframes 40");
        Assert.True(game.Main.moelkky.renderer.material.color.a > 0.95f);
        game.Throw();
        Transform stick = game.Main.moelkky.transform;
        // A stick dropped to y -51 is expected back at the player after one frame.
        stick.position = new Vector3(0, -51, 3);
        game.Do("frames 1");
        Assert.Equal(game.Main.transform.position, stick.position);
    }

    [Fact]
    public void Knocked_pin_is_stood_up_while_walking()
    {
        var game = new Game(1);
        game.Start(1);
        Assert.Contains("pins fallen: 4;", game.Do("topple 4\nshow"));
        Assert.Contains("pins fallen:;", game.Do("frames 26\nshow"));
    }

    [Fact]
    public void Hidden_level_starts_the_game_in_the_throw() =>
        Assert.Contains("level 3 step Throwing", new Game().Do("click 1000 750\nshow"));
}
