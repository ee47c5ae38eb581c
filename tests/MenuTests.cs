// Menu jobs M1-M4 and texts (L27), played through the start program's commands.
using System;
using System.IO;
using System.Runtime.InteropServices;
using game;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests;

public class MenuTests
{
    /// <summary>
    /// Win32 lookup of a top-level window by caption; a null class name matches any window class.
    /// </summary>
    [DllImport("user32.dll")]
    static extern IntPtr FindWindow(string className, string windowName);

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own empty save folder.
    /// Launch reuses it to check what survives a restart.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("game-test").FullName;
    Session s;

    /// <summary>
    /// Every test starts on the menu with no players.
    /// </summary>
    public MenuTests() => Launch();

    /// <summary>Starts the player on the menu again; the saves in dir stay.</summary>
    void Launch() => s = new Session("menu", dir);

    string Run(params string[] lines) => s.Run(lines);
    /// <summary>
    /// Show, Shown, Text and On read the live scene objects found by Host.Find. Shown uses
    /// activeInHierarchy, so a panel under a hidden parent counts as hidden.
    /// </summary>
    static string Show(string name) => UnityEngine.Player.Show(Host.Find(name));
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    static string Text(string name) => Host.Find(name).GetComponent<Text>().text;
    static bool On(string name) => Host.Find(name).GetComponent<Button>().interactable;
    /// <summary>
    /// One save file per player and difficulty: Bob at difficulty 1 gives profile_Bob_1.txt in dir.
    /// </summary>
    string ProfileFile(string name, int difficulty) => Path.Combine(dir, "profile_" + name + "_" + difficulty + ".txt");

    void Create(params string[] names)
    {
        // When the create panel is already open, as on a first start, an empty line is run instead
        // of the click on create_button.
        foreach (var n in names)
            Run(Shown("CreatePanel") ? "" : "click create_button", "type InputField " + n, "click OK");
    }

    [Fact]
    public void L27_texts_come_from_the_dictionary_with_parameters()
    {
        Assert.Contains("Title \"Village Game\"", Show("Canvas"));
        Assert.Equal("Players", Text("Players/Text"));
        Assert.Equal(" ", Text("Copyright"));
        // The window caption must match the title taken from the dictionary.
        Assert.NotEqual(IntPtr.Zero, FindWindow(null, "Village Game"));
        Run("click Puzzle", "hover Piece4");
        // The tip for Piece4 is a dictionary text with its parameter filled in as "3(A)".
        Assert.Equal("Found in level 3(A)", Text("Tip/Text"));
        Assert.Equal("", s.errors.ToString());
    }

    [Fact]
    public void M1_create_select_delete_players_and_switch_difficulty()
    {
        Assert.True(Shown("CreatePanel"));
        // With no players yet, the create panel is open and its Cancel button is off.
        Assert.False(On("Cancel"));
        Create("Ann", "Bob");
        // The list keeps one empty row after the last player.
        Assert.Equal(new[] { "Ann", "Bob", "" }, new[] { Text("Row0"), Text("Row1"), Text("Row2") });
        Run("click Row0", "click Delete", "click Yes");
        Assert.Equal(new[] { "Bob", "" }, new[] { Text("Row0"), Text("Row1") });
        // Deleting a player also deletes that player's difficulty-0 save.
        Assert.False(File.Exists(ProfileFile("Ann", 0)));
        Run("click Row0", "click Play");
        Assert.False(Shown("PlayerPanel"));
        // Choosing Relax sets difficulty 1 on the current profile and writes a second save file
        // for that difficulty.
        Run("click Players", "toggle Relax on");
        Assert.Equal(1, CProfileManager.Instance.current_profile.getProperty("difficulty"));
        Assert.True(File.Exists(ProfileFile("Bob", 1)));
        Run("click Players", "toggle Normal on");
        Assert.Equal(0, CProfileManager.Instance.current_profile.getProperty("difficulty"));
        // Turning Normal on turns Relax off, so the difficulty toggles are exclusive.
        Assert.False(Host.Find("Relax").GetComponent<Toggle>().isOn);
        Assert.Equal("", s.errors.ToString());
    }

    [Fact]
    public void M2_settings_load_apply_and_save()
    {
        Create("Ann");
        Run("click Settings");
        Assert.Contains("Music =1", Show("SettingsPanel"));
        Assert.NotNull(Cursor.texture);
        // Sound is set to 0.5 and PlaySound pressed, then it is set to 0.7 and pressed again
        // straight away.
        Run("slider Music 0.3", "slider Sound 0.5", "toggle Cursor on", "click PlaySound", "slider Sound 0.7", "click PlaySound");
        var sample = Host.Find("SettingsPanel").GetComponent<AudioSource>();
        // The second quick press leaves the sample at 0.5.
        Assert.Equal(0.5f, sample.volume);
        // After one second, a press plays the sample at 0.7.
        Run("wait 1", "click PlaySound", "click Save");
        Assert.True(sample.isPlaying);
        Assert.Equal(0.7f, sample.volume);
        Assert.Equal(0.7f, CSoundManager.Instance.sound_volume);
        // With the Cursor toggle on and the settings saved, Cursor.texture is null, where it had a
        // texture before.
        Assert.Null(Cursor.texture);
        Run("click Players", "toggle Relax on", "click Settings");
        // The saved music level of 0.3 still shows after switching to the Relax profile.
        Assert.Contains("Music =0.3", Show("SettingsPanel"));

        // Restarting on the same folder proves that the saved settings are read back.
        Launch();
        Run("click Settings");
        Assert.Contains("Sound =0.7", Show("SettingsPanel"));
        Assert.Contains("Cursor [x]", Show("SettingsPanel"));
        // Makes the switch to windowed mode fail.
        CScreenResolutionController.Instance.IsFailWindowed = true;
        Run("toggle FullScreen off");
        Assert.True(Shown("WarningPanel"));
        // The failed switch shows the warning and leaves the FullScreen toggle checked.
        Assert.Contains("FullScreen [x]", Show("SettingsPanel"));
        Assert.Equal("", s.errors.ToString());
    }

    [Fact]
    public void M3_puzzle_board_shows_found_pieces_and_tips_for_hidden_ones()
    {
        Create("Ann");
        CProfileManager.Instance.current_profile.setProperty("puzzle_part2", 1);
        CProfileManager.Instance.saveProfile();
        Run("click Puzzle");
        Assert.Contains("Piece2 [puzzle_part2]", Show("Board"));
        Assert.DoesNotContain("Piece1", Show("Board"));
        Run("hover Piece1");
        Assert.Equal("Found in level 1", Text("Tip/Text"));
        Run("hover Piece2");
        Assert.False(Shown("Tip"));
        Assert.Equal("", s.errors.ToString());
    }

    [Fact]
    public void M4_one_panel_at_a_time_and_escape_closes_it()
    {
        Run("key Escape");
        Assert.True(Shown("CreatePanel"));
        Create("Ann");
        Run("click Settings");
        Assert.True(Shown("SettingsPanel"));
        Assert.False(Shown("PlayerPanel"));
        Run("click Puzzle");
        Assert.False(Shown("SettingsPanel"));
        Run("key Escape");
        Assert.False(Shown("PuzzlePanel"));
        Assert.Equal("", s.errors.ToString());
    }

    [Theory]
    [InlineData("missing")]
    [InlineData("no hash")]
    [InlineData("edited")]
    public void M1_a_damaged_save_shows_the_error_and_drops_that_player(string damage)
    {
        Create("Ann", "Bob");
        string bob = ProfileFile("Bob", 0);
        string text = File.ReadAllText(bob);
        // Three kinds of damage: the file is deleted, the file is cut just before its "hash="
        // part, or difficulty=0 is changed to 1 while the rest is kept. Each one must be detected
        // on the next start.
        if (damage == "missing") File.Delete(bob);
        else if (damage == "no hash") File.WriteAllText(bob, text.Substring(0, text.IndexOf("hash=")));
        else File.WriteAllText(bob, text.Replace("difficulty=0", "difficulty=1"));

        Launch();
        Assert.True(Shown("MessagePanel"));
        Assert.Equal("This player's save is missing or damaged. The player was removed.", Text("Message"));
        Assert.Equal(new[] { "Ann", "" }, new[] { Text("Row0"), Text("Row1") });
        // The damaged player's file is removed together with the player.
        Assert.False(File.Exists(bob));
        Assert.Equal("", s.errors.ToString());
    }

    [Fact]
    public void M1_player_names_are_letters_and_digits_unique_and_not_empty()
    {
        Assert.False(On("OK"));
        // Typing keeps only letters and digits: "A-n n!" becomes "Ann".
        Run("type InputField A-n n!");
        Assert.Equal("Ann", Host.Find("InputField").GetComponent<InputField>().text);
        Run("click OK", "click Players", "click create_button");
        Assert.False(On("OK"));
        Run("type InputField Ann");
        // A name that is already taken keeps OK off.
        Assert.False(On("OK"));
        Run("type InputField 2");
        // Further typing makes the name distinct, and OK turns on.
        Assert.True(On("OK"));
        Run("click OK");
        Create("C", "D", "E");
        Assert.Equal("E", Text("Row4"));
        // With five players in Row0 to Row4, create_button is off.
        Assert.False(On("create_button"));
        Assert.Equal("", s.errors.ToString());
    }
}
