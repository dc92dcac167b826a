/*
 * Tests in xUnit drive the example's command interpreter against the stub engine. The constructor
 * sends the console into a StringWriter and calls Program.Start, so each test begins on MainMenu
 * with empty prefs, timeScale 1 and a new set of objects. Run passes commands to Program.Run and
 * returns only the text they printed, so asserts can count output lines such as "sound Die". The
 * lookup helpers use GameObject.Find, which sees only active objects, so Shown also checks
 * visibility and the other helpers throw on hidden objects. Some tests seed PlayerPrefs before
 * their first command to set unlocked levels or a score.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.CrossPlatformInput;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh (scene, prefs, time) and drives it with the example's commands,
// as a player would, then reads the objects and the prefs.
public class GameTests
{
    /// <summary>
    /// Play clicks the main menu's Play button, and NextMap and SelectMap act on the Maps object of
    /// SceneSelection; Level1 and Level2 call the level buttons named "1" and "2", and
    /// Program.Argument turns the trailing number into an int.
    /// </summary>
    const string Play = "call GameManager BtnClick Play", NextMap = "call Maps nextBtn", SelectMap = "call Maps SelectScene";
    const string Level1 = "call 1 Selectlevel 1", Level2 = "call 2 Selectlevel 2";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a new buffer.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // The console is redirected before Start, so the output of the first scene load also lands
        // in the buffer.
        Console.SetOut(output);
        Program.Start();
    }

    // Runs the commands and returns what they printed.
    string Run(params string[] commands)
    {
        // This is the buffer length before the commands run; the Substring below returns only what
        // they added.
        int start = output.GetStringBuilder().Length;
        foreach (var command in commands)
            Program.Run(command);
        return output.ToString().Substring(start);
    }

    static bool Shown(string name)
    {
        // Find skips inactive objects, and Object's bool conversion turns a null result into
        // false, so a hidden object and a missing one both read as not shown.
        return GameObject.Find(name);
    }

    static string Text(string name)
    {
        // This throws on an inactive object, because Find then returns null.
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    static bool ImageShown(string name)
    {
        // The shop buttons stay active and only switch their Image off, so their state is read
        // from the image rather than from Shown.
        return GameObject.Find(name).GetComponent<Image>().enabled;
    }

    static bool MusicPlays()
    {
        return GameObject.Find("Sound").GetComponent<AudioSource>().isPlaying;
    }

    static GameObject Soldier<T>()
    {
        // This returns the first object in creation order that has a T component, and throws if
        // there is none.
        return Engine.objects.First(o => o.GetComponent<T>() != null);
    }

    static string Animation(GameObject soldier)
    {
        // Child 2 is Body, after Muzzle and Rifle in Program.Soldier, and it carries the
        // Animation.
        return soldier.transform.GetChild(2).animation.playing;
    }

    static int Count(string text, string line)
    {
        // Multiline makes ^ and $ match each line's ends, so only whole lines count; the line is a
        // pattern, so ".*" in it matches any tail.
        return Regex.Matches(text, "^" + line + "$", RegexOptions.Multiline).Count;
    }

    /// <summary>
    /// Shop and Menu swap the two main-menu panels, Rate and More each print one store link, and
    /// Play loads SceneSelection.
    /// </summary>
    [Fact]
    public void MainMenuButtons()
    {
        Run("call GameManager BtnClick Shop");
        Assert.True(Shown("Shop"));
        Assert.False(Shown("MainMenu"));
        Run("call GameManager BtnClick Menu");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("Shop"));
        var opened = Run("call GameManager BtnClick Rate", "call GameManager BtnClick More");
        Assert.Equal(2, Count(opened, "open https://play.google.com/store/apps/.*"));
        Run(Play);
        Assert.Equal("SceneSelection", Application.loadedLevelName);
        Assert.True(Shown("Maps"));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        // The key stays pressed only for the frames of this command, because Frame clears it.
        Run("key Escape");
        Assert.True(Shown("ExitPanel"));
        Run("call GameManager BtnClick no");
        Assert.False(Shown("ExitPanel"));
        Run("key Escape");
        // Application.Quit in the stub prints "quit" and sets Engine.quit, which stops
        // Program.Main's loop.
        Assert.Contains("quit", Run("call GameManager BtnClick yes"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SoundSettingAndMenuMusic()
    {
        var audio = GameObject.Find("Sound").GetComponent<AudioSource>();
        // An unset key reads 0, so the 1 here must come from the menu's startup.
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Run("toggle SoundToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.False(audio.isPlaying);
        // PlayClipAtPoint prints "sound <name>", so no such line means the button clicks played no
        // sound while the sound setting was off.
        Assert.DoesNotContain("sound Click", Run("call GameManager BtnClick Shop", "call GameManager BtnClick Menu"));
        Run("toggle SoundToggle");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(audio.isPlaying && audio.loop);
        Assert.Equal("Theme", audio.clip.name);
        Assert.Contains("sound Click", Run(Play, "call GameManager BtnClick Menu"));
        // Play followed by Menu reloads MainMenu, which builds a new Sound object; the old
        // reference points at a destroyed one.
        audio = GameObject.Find("Sound").GetComponent<AudioSource>();
        Assert.Equal("Intro", audio.clip.name);
        // "wait 5" runs 250 frames of 0.02 s, which matches the 5-second Intro clip that
        // Program.MainMenu builds, after which Theme is expected to loop.
        Run("wait 5");
        Assert.Equal("Theme", audio.clip.name);
        Assert.True(audio.isPlaying && audio.loop);
        Run(Play, "call GameManager BtnClick Menu", "toggle SoundToggle", "wait 5");
        Assert.False(MusicPlays());
    }

    [Fact]
    public void LevelMusicFollowsTheSoundSetting()
    {
        // The setting is turned off on the main menu and then carried into the level.
        Run("toggle SoundToggle", Play, SelectMap, Level1);
        Assert.False(MusicPlays());
        // SoundON and SoundOFF are sent straight to the level's Sound object, not through the
        // toggle.
        Run("call Sound SoundON");
        Assert.True(MusicPlays());
        Run("call Sound SoundOFF");
        Assert.False(MusicPlays());
    }

    [Fact]
    public void MapSelection()
    {
        Run(Play, NextMap);
        Assert.True(Shown("Military"));
        Assert.False(Shown("City"));
        Run("call Maps prevBtn");
        Assert.True(Shown("City"));
        Assert.False(Shown("Military"));
        Run(NextMap, SelectMap);
        // Picking the second map stores 2 under "Scene" and loads the second copy of the level
        // selection, registered as LevelSelection2.
        Assert.Equal(2, PlayerPrefs.GetInt("Scene"));
        Assert.Equal("LevelSelection2", Application.loadedLevelName);
        Run("call GameManager BtnClick Back", "call GameManager BtnClick Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LevelSelectionOpensTheUnlockedLevelsAndRefusesTheLocked()
    {
        // Seeding 3 is expected to unlock buttons up to 2 and leave button 3 locked.
        PlayerPrefs.SetInt("Scene_1_Level_Complete_", 3);
        Run(Play, SelectMap);
        Assert.True(GameObject.Find("2").GetComponent<Button>().interactable);
        Assert.False(GameObject.Find("3").GetComponent<Button>().interactable);
        // Program.Run refuses a call to a locked button and prints "is locked", so neither Level_
        // nor the scene changes.
        Assert.Contains("3 is locked", Run("call 3 Selectlevel 3"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level_"));
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Run("call GameManager BtnClick Back");
        Assert.Equal("SceneSelection", Application.loadedLevelName);
        Run(SelectMap, "call GameManager BtnClick Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Run(Play, SelectMap);
        // Within this one Run, level 2 prints the interstitial and then passes through
        // "LoadingScene 4" into CityScene, because Program.Run keeps running frames while loads
        // follow each other.
        Assert.Contains("ad: interstitial", Run(Level2));
        Assert.Equal(2, PlayerPrefs.GetInt("Level_"));
        Assert.Equal("CityScene", Application.loadedLevelName);
    }

    [Fact]
    public void ARoundCountsDownToTimesUp()
    {
        Run(Play, SelectMap, Level1);
        Assert.Equal(GameObject.Find("Spawn1").transform.position.z, GameObject.Find("Player").transform.position.z);
        Assert.True(Shown("Level1"));
        Assert.True(MusicPlays());
        // The clock starts at 90. After "wait 10", 500 frames have added 10 s and it reads 80; 81
        // more seconds pass zero and it reads "Time's UP", and 2 seconds later the game-over panel
        // is expected.
        Assert.Equal("90", Text("Time"));
        Run("wait 10");
        Assert.Equal("80", Text("Time"));
        Assert.False(GameObject.Find("Timeup").GetComponent<Text>().enabled);
        Run("wait 81");
        Assert.Equal("Time's UP", Text("Time"));
        Assert.True(GameObject.Find("Timeup").GetComponent<Text>().enabled);
        Run("wait 2");
        Assert.True(Shown("GameOverPanel"));
    }

    [Fact]
    public void SpawnTimeAndTargetFollowLevelAndMap()
    {
        // Seeding 7 for map 2 unlocks level 6 there; that level is expected to put the player at
        // Spawn2 with 120 seconds.
        PlayerPrefs.SetInt("Scene_2_Level_Complete_", 7);
        Run(Play, NextMap, SelectMap, "call 6 Selectlevel 6");
        Assert.Equal("MilitaryScene", Application.loadedLevelName);
        Assert.Equal(GameObject.Find("Spawn2").transform.position.z, GameObject.Find("Player").transform.position.z);
        Assert.True(Shown("Level6"));
        Assert.Equal("120", Text("Time"));
        // The panel is expected only after the second call, so enemyCount 9 alone does not clear
        // level 6.
        Run("call GameManager enemyCount 9", "wait 3");
        Assert.False(Shown("LevelUpPanel"));
        Run("call GameManager enemyCount 1", "wait 3");
        Assert.True(Shown("LevelUpPanel"));
    }

    [Fact]
    public void ClearingALevelAddsItsTotalOnceAndUnlocksTheNext()
    {
        // Four calls of enemyCount 1 and a 300 score clear level 1. After that the stored total
        // must equal the panel's LevelScore with no decimals, level 2 is unlocked (3 as seeded in
        // the test above), and time is frozen.
        Run(Play, SelectMap, Level1, "call GameManager CalculateScore 300");
        for (int kill = 0; kill < 4; kill++)
            Run("call GameManager enemyCount 1");
        Run("wait 4");
        Assert.Equal("300", Text("Score"));
        Assert.True(Shown("LevelUpPanel"));
        Assert.Equal(Text("LevelScore"), PlayerPrefs.GetFloat("Totalscore").ToString("0"));
        Assert.Equal(3, PlayerPrefs.GetInt("Scene_1_Level_Complete_"));
        // With timeScale 0, each Frame adds 0 to the clock, so later waits pass no game time.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ReplayingAnOlderLevelUnlocksNothing()
    {
        // Progress already beyond level 1 must not be lowered when level 1 is cleared again.
        PlayerPrefs.SetInt("Scene_1_Level_Complete_", 4);
        Run(Play, SelectMap, Level1, "call GameManager enemyCount 4", "wait 4");
        Assert.True(Shown("LevelUpPanel"));
        Assert.Equal(4, PlayerPrefs.GetInt("Scene_1_Level_Complete_"));
    }

    [Fact]
    public void DamageSwapsHealthImagesAndDeathEndsTheRoundOnce()
    {
        // Damage of 15 swaps Health0 for Health1. A further 80 shows Health9 and stops the music.
        // The next two hits print the Die sound and the video ad only once.
        Run(Play, SelectMap, Level1, "call GameManager PlayerDie 15");
        Assert.True(Shown("Health1"));
        Assert.False(Shown("Health0"));
        Assert.True(MusicPlays());
        Run("call GameManager PlayerDie 80");
        Assert.True(Shown("Health9"));
        Assert.False(MusicPlays());
        var died = Run("call GameManager PlayerDie 10", "wait 3", "call GameManager PlayerDie 10", "wait 3");
        Assert.True(Shown("GameOverPanel"));
        Assert.Equal(1, Count(died, "sound Die"));
        Assert.Equal(1, Count(died, "ad: video"));
    }

    [Fact]
    public void PauseFreezesAndResumeGoesOn()
    {
        // Pausing prints the interstitial and hides the HUD canvas at once, while timeScale only
        // reaches 0 within the next second.
        Assert.Contains("ad: interstitial", Run(Play, SelectMap, Level1, "call GameManager BtnClick Pause"));
        Assert.True(Shown("PausePanel"));
        Assert.False(GameObject.Find("Hood").GetComponent<Canvas>().enabled);
        Assert.False(MusicPlays());
        Assert.Equal(1, Time.timeScale);
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Run("call GameManager BtnClick Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PausePanel"));
        Assert.True(GameObject.Find("Hood").GetComponent<Canvas>().enabled);
        Assert.True(MusicPlays());
    }

    [Fact]
    public void ResultPanelButtons()
    {
        // Replay after a pause reloads the same MilitaryScene, with the score back at 0 and time
        // running again.
        Run(Play, NextMap, SelectMap, Level1, "call GameManager CalculateScore 300", "call GameManager BtnClick Pause", "wait 1", "call GameManager BtnClick Replay");
        Assert.Equal("MilitaryScene", Application.loadedLevelName);
        Assert.Equal("0", Text("Score"));
        Assert.Equal(1, Time.timeScale);
        Run("call GameManager BtnClick Pause", "wait 1", "call GameManager BtnClick Menu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Run(Play, SelectMap, Level1, "call GameManager enemyCount 4", "wait 4", "call GameManager BtnClick Next");
        Assert.Equal(2, PlayerPrefs.GetInt("Level_"));
        Assert.Equal("LevelSelection", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WeaponShopSellsAndEquipsGuns()
    {
        // With 6000 to spend, the loop checks each gun's price and then moves on with NextBtn from
        // its increment step.
        PlayerPrefs.SetFloat("Totalscore", 6000);
        Run("call GameManager BtnClick Shop");
        Assert.Equal("6000", Text("CurrentScore"));
        var prices = new[] { "Free", "5000", "7000", "10000", "5000" };
        for (int gun = 0; gun < prices.Length; gun++, Run("call Shop NextBtn"))
            Assert.Equal(prices[gun], Text("RequiredScore"));
        // The asserts on gun 1 below expect the fifth NextBtn to leave the shop on gun 4, so three
        // PrevBtn calls reach gun 1; its 5000 price leaves 6000 - 5000 = 1000.
        for (int gun = 4; gun > 1; gun--)
            Run("call Shop PrevBtn");
        Run("call Shop buy");
        Assert.Equal(1000, PlayerPrefs.GetFloat("Totalscore"));
        Assert.Equal(1, PlayerPrefs.GetInt("GunPurchased"));
        Assert.True(ImageShown("UnLock1"));
        Assert.False(ImageShown("Lock1"));
        Run("call Shop equipBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("EquipedWeapon"));
        Assert.True(ImageShown("Equiped1"));
    }

    [Fact]
    public void BuyingWithoutEnoughScoreSpendsNothing()
    {
        PlayerPrefs.SetFloat("Totalscore", 4000);
        // Gun 1 costs 5000, so 4000 is short: the message shows and neither the score nor
        // GunPurchased changes.
        Run("call GameManager BtnClick Shop", "call Shop NextBtn", "call Shop buy");
        Assert.True(Shown("Message"));
        Assert.Equal(4000, PlayerPrefs.GetFloat("Totalscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("GunPurchased"));
    }

    [Fact]
    public void PatrolSoldierLoopsThenShootsOnceThePlayerFires()
    {
        Run(Play, SelectMap, Level1, "call GameManager PlayerDie 7");
        var soldier = Soldier<WayPoint>();
        var patrol = soldier.GetComponent<WayPoint>();
        // The patrol walks from the start, reaches Point2 within 2 s and returns to Point1 3 s
        // later.
        Assert.Equal("Walk", Animation(soldier));
        Run("wait 2");
        Assert.Equal("Point2", patrol.currentPoint.name);
        Run("wait 3");
        Assert.Equal("Point1", patrol.currentPoint.name);
        // Fire sets InputControl's static isFire, which is the signal for the soldiers to fight.
        Run("call Player Fire");
        Assert.Equal("Run_Rifle", Animation(soldier));
        // 2.5 s after the shot the soldier fires with its muzzle shown; the first damage lands
        // within the next 10 s, and then 6 s hold three EnemyFire sounds, one every 2 s.
        Run("wait 2.5");
        Assert.Equal("Shot_Rifle", Animation(soldier));
        Assert.True(patrol.canon.activeSelf);
        Assert.True(Shown("Health0"));
        Run("wait 10");
        Assert.True(Shown("Health1"));
        Run("wait 3");
        Assert.Equal(3, Count(Run("wait 6"), "sound EnemyFire"));
    }

    [Fact]
    public void GuardTurnsToThePlayerAndFiresEveryThreeSeconds()
    {
        PlayerPrefs.SetInt("Scene_1_Level_Complete_", 3);
        // Level 2 needs the seed of 3 to be unlocked; its group holds the FixPoint guard.
        Run(Play, SelectMap, Level2, "call GameManager PlayerDie 7");
        var soldier = Soldier<FixPoint>().transform;
        var player = GameObject.Find("Player").transform.position;
        Assert.Equal("Looking_Around", Animation(soldier.gameObject));
        Run("call Player Fire");
        Assert.Equal("Shot_Rifle", Animation(soldier.gameObject));
        Assert.True(soldier.GetComponent<FixPoint>().canon.activeSelf);
        // Going from the soldier along its forward vector for the soldier-to-player distance must
        // land within 0.01 of the player, so the guard faces the player.
        Assert.True(Vector3.Distance(soldier.position + soldier.forward * Vector3.Distance(soldier.position, player), player) < 0.01f);
        // Damage is expected between 2.9 and 3.1 s after the shot.
        Run("wait 2.9");
        Assert.True(Shown("Health0"));
        Run("wait 0.2");
        Assert.True(Shown("Health1"));
    }

    [Fact]
    public void HelicopterFliesItsRoundAndShowsItsCannon()
    {
        // After 5 s the helicopter heads for Destination1 with its cannon hidden; within 1.5 s
        // more it heads for Destination2 with the cannon shown, and 6 s later it is back on
        // Destination1.
        Run(Play, SelectMap, Level1, "wait 5");
        var heli = GameObject.Find("Helicopter").GetComponent<heliAI>();
        Assert.Equal("Destination1", heli.currentPoint.name);
        Assert.False(Shown("Cannon"));
        Run("wait 1.5");
        Assert.Equal("Destination2", heli.currentPoint.name);
        Assert.True(Shown("Cannon"));
        Run("wait 6");
        Assert.Equal("Destination1", heli.currentPoint.name);
    }

    [Fact]
    public void CameraSwitchCyclesAndWraps()
    {
        Run(Play, SelectMap, Level1);
        // Each NextCamera shows the next of the three cameras and hides the one before; the third
        // call wraps back to PlayerCamera.
        Assert.Equal("PlayerCamera", Text("CameraName"));
        Run("call CameraSwitch NextCamera");
        Assert.Equal("HeliCamera", Text("CameraName"));
        Assert.False(Shown("PlayerCamera"));
        Run("call CameraSwitch NextCamera", "call CameraSwitch NextCamera");
        Assert.Equal("PlayerCamera", Text("CameraName"));
        Assert.False(Shown("TopCamera"));
    }

    [Fact]
    public void LevelResetReloadsTheScene()
    {
        Run(Play, SelectMap, Level1, "call GameManager CalculateScore 300");
        Assert.Equal("300", Text("Score"));
        // click goes through LevelReset's IPointerClickHandler, and the reload builds a new
        // GameManager whose score reads 0.
        Run("click LevelReset");
        Assert.Equal("CityScene", Application.loadedLevelName);
        Assert.Equal("0", Text("Score"));
    }

    [Fact]
    public void ObjectiveImagesAppearAfterTheDelay()
    {
        // The objective images stay hidden at 1.8 s and are all shown by 2.3 s.
        Run(Play, SelectMap, Level1, "wait 1.8");
        Assert.False(Shown("Objective1"));
        Run("wait 0.5");
        Assert.True(Shown("Objective1") && Shown("Objective2") && Shown("Objective3"));
    }

    [Fact]
    public void TouchScrollbarSetsItsAxis()
    {
        Run(Play, SelectMap, Level1, "scroll Steer 0.75");
        // The scroll command sets Scrollbar.value, whose change calls its listeners; GetAxis reads
        // the stub's dictionary, which gives 0 for an axis never set.
        Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Horizontal"));
    }
}
