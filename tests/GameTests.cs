/*
 * Runs xUnit tests that drive the game through Host text commands ("press", "tap", "wait") and
 * then check scene objects, PlayerPrefs and the captured console output. Each test instance gets
 * its own temporary data folder through GAME_DATA, captures Console output, resets the board index
 * and frame time, and only then restarts the engine, so the scene starts up with those values.
 * Parallel runs are disabled because these are process-wide statics shared by every test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's GamePlay scene from a fresh start, with its own saved data.
public class GameTests
{
    /// <summary>
    /// Tests search this text for lines the game prints; Split("scene").Last() narrows a check to
    /// the text after the last "scene" in the output.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a new folder; the Share and
    /// Save tests look for their files under it.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA", data);
        System.Console.SetOut(output);
        // Board is static, and some tests set it to 1, so it must go back to 0 before the next
        // test's scene starts.
        GameGenerator.Board = 0;
        // 1/16 is exact in binary, so "wait n" adds up to exactly n seconds: 16 frames make 1 s
        // and 64 frames make 4 s.
        Time.deltaTime = 1 / 16f;
        Restart();
    }

    /// <summary>
    /// Tests that call this partway through rely on PlayerPrefs outliving Engine.Clear, which lets
    /// them check what a relaunch restores.
    /// </summary>
    static void Restart()
    {
        Engine.Clear();
        Host.Start();
    }

    /// <summary>
    /// FindObjectOfType gives null when no such object is loaded, which the Home test checks after
    /// the scene changes.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static GamePlayController Play => Find<GamePlayController>();
    static GameGenerator Game => Find<GameGenerator>();
    static Transform Bead(int i) => Play.Parent.GetChild(i);
    static Color BeadColor(int i) => Bead(i).GetComponent<MeshRenderer>().material.color;
    /// <summary>
    /// Grey is the colour an unpainted bead shows, as the assertions use it.
    /// </summary>
    static readonly Color Red = new Color(1, 0, 0, 1), Grey = new Color(0.3f, 0.3f, 0.3f, 1);

    /// <summary>
    /// Bead i is tapped at x = 100*i + 70 and y = 480, all in one command; for example, beads 0 and
    /// 1 give "tap 70 480 170 480".
    /// </summary>
    static void Paint(string colour, params int[] beads)
    {
        Host.Run("press " + colour);
        Host.Run("tap " + string.Join(" ", beads.Select(i => (100 * i + 70) + " 480")));
    }

    /// <summary>
    /// Beads 0–2 are red and 3–5 blue, which finishes board 0 and board 1. The 4-second wait lets
    /// the delayed completion happen.
    /// </summary>
    static void Complete()
    {
        Paint("Red", 0, 1, 2);
        Paint("Blue", 3, 4, 5);
        Host.Run("wait 4");
    }

    [Fact]
    public void StartShowsThePictureTheModelTheToastAndTheTimer()
    {
        Assert.NotNull(Game.DefaultImage.sprite);
        Assert.Same(Game.DefaultImage.sprite, Game.DefaultImage.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Vector3.zero, Game.ReferenceModel.transform.position);
        Assert.Same(Game.DefaultImage, Game.ReferenceModel.GetComponent<Z_Variation>().SR);
        Assert.NotNull(Toast.current);
        // Three seconds give 48 frames of 1/16 s, and the timer then reads "3".
        Host.Run("wait 3");
        Assert.Equal("3", Game.timeCount.text);
    }

    [Fact]
    public void PaintingColoursTheBeadsPassedOverSavesThemAndRaisesTheirCylinders()
    {
        Paint("Red", 0, 1);
        Host.Run("wait 1");
        Assert.Equal(Red, BeadColor(0));
        Assert.Equal(Red, BeadColor(1));
        Assert.Equal(Grey, BeadColor(2));
        Assert.Equal("Saved", PlayerPrefs.GetString("Board0,Bead1"));
        Assert.Equal(1, PlayerPrefs.GetFloat("Board0,Bead1,Color.r"));
        // After one second the cylinder child is shown and has almost finished rising: it is
        // tilted under 30 degrees and is nearly at z = 0.
        Assert.True(Bead(1).GetChild(0).gameObject.activeSelf);
        Assert.True(Bead(1).GetChild(0).localEulerAngles.x < 30);
        Assert.True(Bead(1).GetChild(0).localPosition.z < 0.001f);
    }

    [Fact]
    public void APaintedBeadIsLeftAlone()
    {
        Paint("Red", 0);
        Paint("Blue", 0);
        Assert.Equal(Red, BeadColor(0));
        // The second paint changes nothing, and the colour list printed after the last scene line
        // still offers both colours.
        Assert.Contains("colours: Red Blue", output.ToString().Split("scene").Last());
    }

    [Fact]
    public void FinishingEveryColourCompletesThePicture()
    {
        Paint("Red", 0, 1, 2);
        // Finishing a colour hides its button and also records that in PlayerPrefs.
        Assert.False(Play.Content.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("False", PlayerPrefs.GetString("Board0,ColorButton0"));
        Paint("Blue", 3, 4, 5);
        Assert.False(Play.ObjectToOff[0].activeSelf);
        // Completion is recorded only after a delay, so the key is still empty right after the
        // last bead is painted.
        Assert.Equal("", PlayerPrefs.GetString("0IsCompleted"));
        Host.Run("wait 4");
        Assert.Equal("Completed", PlayerPrefs.GetString("0IsCompleted"));
        Assert.NotNull(Game.SS);
        Assert.Contains("Sound Success", output.ToString());
        // The stub tween clamps at t >= time, so the buttons reach a scale of exactly one.
        Assert.All(Game.CompletionButtons, b => Assert.Equal(Vector3.one, b.transform.localScale));
        Assert.Equal(Vector3.one, Game.DefaultImage.transform.localScale);
        Assert.Contains("result: time ", output.ToString());
    }

    [Fact]
    public void TheLastPictureGetsNoNextButton()
    {
        // The board is set before Restart because the scene reads it at start; board 1 is the last
        // picture, so Next, at index 3, stays at zero scale.
        GameGenerator.Board = 1;
        Restart();
        Complete();
        Assert.Equal(Vector3.one, Game.CompletionButtons[0].transform.localScale);
        Assert.Equal(Vector3.zero, Game.CompletionButtons[3].transform.localScale);
    }

    [Fact]
    public void AHalfPaintedBoardComesBackAsSaved()
    {
        Paint("Red", 0, 1, 2);
        Paint("Blue", 3);
        Restart();
        Assert.Equal(Red, BeadColor(2));
        Assert.Equal(new Color(0, 0, 1, 1), BeadColor(3));
        Assert.Equal(Grey, BeadColor(4));
        // A bead restored from saved data is locked, and its cylinder is placed straight at rest,
        // with no animation.
        Assert.False(Bead(3).GetComponent<BoxCollider>().enabled);
        Assert.True(Bead(3).GetChild(0).gameObject.activeSelf);
        Assert.Equal(Vector3.zero, Bead(3).GetChild(0).localPosition);
        Assert.Contains("colours: Blue", output.ToString().Split("scene").Last());
    }

    [Fact]
    public void ResetClearsTheBoardAndItPaintsAgain()
    {
        Paint("Red", 0, 1, 2);
        Host.Run("press Reset");
        Host.Run("wait 1");
        Assert.Equal(Grey, BeadColor(0));
        Assert.Equal("", PlayerPrefs.GetString("Board0,Bead0"));
        Assert.Contains("colours: Red Blue", output.ToString().Split("scene").Last());
        Paint("Red", 0);
        Assert.Equal(Red, BeadColor(0));
        Assert.Equal(Grey, BeadColor(1));

        // At 60 frames a second the cylinder settles at 0 and leaves a later reset alone.
        Time.deltaTime = 1 / 60f;
        // 2 s at 1/60 s is 120 frames.
        Host.Run("wait 2");
        Assert.Equal(Vector3.zero, Bead(0).GetChild(0).localPosition);
        Host.Run("press Reset");
        Host.Run("wait 1");
        Assert.Equal(0.02f, Bead(0).GetChild(0).localPosition.z);
    }

    [Fact]
    public void NextStepsTheTutorialShowsAReadyAdAndLoadsTheNextPicture()
    {
        // Sets the first tutorial step's locks; pressing Next should swap them and record the
        // step.
        InputHandler.HorizontalLock = true;
        InputHandler.VerticalLock = false;
        Complete();
        // Forcing the interstitial to ready makes Next show an ad.
        Ads_Script.current.interReady = true;
        Host.Run("press Next");
        Assert.Equal(1, GameGenerator.Board);
        Assert.False(InputHandler.HorizontalLock);
        Assert.True(InputHandler.VerticalLock);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTutorial"));
        Assert.Contains("Interstitial ad shown", output.ToString());
        Assert.Equal(Grey, BeadColor(0));
        Assert.NotNull(Game.DefaultImage.sprite);
        Assert.Equal(0, Game.CompletionButtons[0].transform.localScale.x);
    }

    [Fact]
    public void TheTutorialLocksStepOneAtATime()
    {
        InputHandler.HorizontalLock = false;
        InputHandler.VerticalLock = true;
        // Called directly, without finishing a picture. Each call moves the tutorial one step: the
        // first clears the vertical lock, the second clears both locks.
        Game.CompletionPanel();
        Assert.False(InputHandler.VerticalLock);
        Assert.Equal(1, PlayerPrefs.GetInt("SecondTutorial"));
        Game.CompletionPanel();
        Assert.False(InputHandler.HorizontalLock || InputHandler.VerticalLock);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstTutorial"));
    }

    [Fact]
    public void ShareHandsThePictureAndTheStoreLinkToTheShareSheet()
    {
        Complete();
        Host.Run("press Share");
        string file = Path.Combine(data, "share.png");
        // The picture is written to share.png in the data folder, and the share line carries its
        // path and the store link built from the app id.
        Assert.Contains("Share " + file + " https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
        Assert.Equal(Game.DefaultImage.sprite.texture.EncodeToPNG(), File.ReadAllBytes(file));
    }

    [Fact]
    public void SaveWritesThePictureToTheGalleryOnce()
    {
        Complete();
        Host.Run("press Save");
        // Exactly one PNG must be in the gallery folder.
        Assert.Single(Directory.GetFiles(Path.Combine(data, "Gallery", "PolySphere"), "*.png"));
        GameObject save = Game.CompletionButtons[1];
        Assert.False(save.GetComponent<Button>().interactable);
        Assert.Equal(0.5f, save.transform.GetChild(0).GetComponent<Image>().color.a);
        Assert.Contains("message: Saved to gallery", output.ToString());
        Host.Run("wait 1");
        // After one second the message is gone from the output that follows the last scene line.
        Assert.DoesNotContain("message:", output.ToString().Split("scene").Last());
        Host.Run("press Save");
        // The Save button was made non-interactable, so a second press finds no button.
        Assert.Contains("no button Save", output.ToString());
    }

    [Fact]
    public void RateRecordsItAndOpensTheStorePage()
    {
        Complete();
        Host.Run("press Rate");
        Assert.Equal(1, PlayerPrefs.GetInt("AlreadyRated"));
        Assert.Contains("Open URL https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
    }

    [Fact]
    public void HomeLoadsTheGalleryAndKeepsTheBanners()
    {
        Host.Run("press Home");
        Assert.Equal("Gallery", SceneManager.scene);
        // The gameplay objects are gone, but the banner object survives the scene load.
        Assert.Null(Find<GameGenerator>());
        Assert.NotNull(Find<CustomAds>());
    }

    [Fact]
    public void HintWithNoAdShowsAToastAndWaitsForNoReward()
    {
        Host.Run("press Hint");
        Assert.Contains("toast: No Ad Available", output.ToString());
        // The ad turns ready only after the failed press, so a later rewarded ad grants no hint.
        Find<GoogleMobileAdsDemoScript>().videoLoaded = true;
        Ads_Script.current.ShowRewardedVideoAd();
        Assert.False(Game.Text.activeSelf);
    }

    [Fact]
    public void HintAfterAnAdShowsTheHintOnce()
    {
        Find<GoogleMobileAdsDemoScript>().videoLoaded = true;
        Host.Run("press Hint");
        Assert.True(Game.Text.activeSelf);
        Assert.False(Game.HintButton.activeSelf);
        Game.Text.SetActive(false);
        // The hint was already used, so a second ad does not show it again.
        Ads_Script.current.interReady = true;
        Ads_Script.current.ShowRewardedVideoAd();
        Assert.False(Game.Text.activeSelf);
    }

    [Fact]
    public void ABannerClickOpensItsAppAndSwitchesTheBanner()
    {
        CustomAds ads = Find<CustomAds>();
        // The two banner slots start by showing apps 0 and 1.
        Assert.Equal(0, ads.DisplayAdsIndex[0]);
        Assert.Equal(1, ads.DisplayAdsIndex[1]);
        Host.Run("press 0");
        Assert.Contains("Open URL market://details?id=" + ads.appUrls[0], output.ToString());
        // The clicked slot moves on to app 2, the first app not on screen, and the clicked app
        // goes to the end of the saved sequence.
        Assert.Equal(2, ads.DisplayAdsIndex[0]);
        Assert.NotNull(Engine.objects.First(o => o.name == "0" && o.activeInHierarchy).GetComponent<RawImage>().texture);
        Assert.Equal(0, PlayerPrefs.GetInt("AdsIndex" + (ads.appUrls.Count - 1)));
    }

    [Fact]
    public void TheBannerSequenceIsKeptAcrossARestart()
    {
        Host.Run("press 0");
        Restart();
        CustomAds ads = Find<CustomAds>();
        // The restored sequence starts with 1 and ends with the clicked app, 0.
        Assert.Equal(1, ads.AdsSequence[0]);
        Assert.Equal(0, ads.AdsSequence.Last());
        Assert.Equal(1, ads.DisplayAdsIndex[0]);
    }
}
