/*
 * Sets up one board of play and handles the screens after it. Start spawns a toast, loads the
 * board's sprite and model from Resources by the static Board number, and starts a seconds
 * counter. GameCompletion records the board as done, pulses the image, pops in the completion
 * buttons and shows the result. The button handlers then share, save, rate, go home, or advance
 * Board and reload the play scene. The rewarded-video handlers subscribe to a video-done event and
 * unsubscribe after one callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VacuumShaders.CurvedWorld;
public class GameGenerator : MonoBehaviour
{
    /// <summary>
    /// Current board number. It is static so it survives the scene reload in CompletionPanel. It
    /// picks the Resources paths "Images/{Board}" and "Prefabs/{Board}" and prefixes the
    /// PlayerPrefs keys.
    /// </summary>
    public static int Board;
    public SpriteRenderer DefaultImage;
    public GameObject ReferenceModel;
    public GameObject[] CompletionButtons;
    public GameObject TutorialCompletionButton;
    public Texture2D SS;
    public GameObject Text;
    public static int TotalTime;
    public GameObject BackButton;
    public GameObject HintButton;
    public GameObject ToastPrefab;
    public UnityEngine.UI.Text timeCount;
    public static bool ReStart = false;
    // Start is called before the first frame update
    void Start()
    {   
        Instantiate(ToastPrefab);
        InitializeEverything();
    }
    void InitializeEverything()
    {
        TotalTime = 0;
        StarTimer();
        DefaultImage.sprite = Resources.Load<Sprite>("Images/" + Board);

        DefaultImage.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = DefaultImage.sprite;
        ReferenceModel = Instantiate(Resources.Load<GameObject>("Prefabs/" + Board));
        ReferenceModel.transform.position = Vector3.zero;
        ReferenceModel.transform.eulerAngles = Vector3.zero;
        ReferenceModel.transform.localScale = Vector3.one;
        ReferenceModel.GetComponent<Z_Variation>().SR = DefaultImage;
    }
    public void StarTimer()
    {
        StartCoroutine(TimeSetter());
    }
    /// <summary>
    /// Counts whole seconds on scaled time and displays them. It loops until the coroutine is
    /// stopped, e.g. when this object is destroyed by a scene load. Each StarTimer call starts
    /// another counter on the same TotalTime.
    /// </summary>
    IEnumerator TimeSetter()
    {
        TotalTime = 0;
        while (true)
        {
            yield return new WaitForSeconds(1);
            TotalTime++;
            timeCount.text = "" + TotalTime;
        }

    }
   public  void GameCompletion()
    {
        PlayerPrefs.SetString(Board + "IsCompleted", "Completed");
       Text.SetActive(false);
        BackButton.transform.parent.gameObject.SetActive(false);
        StartCoroutine(PostProcess());
        SoundSettings.SuccessSound.Play();
    }
    IEnumerator PostProcess()
    {
        Transform Large = DefaultImage.transform;
        Transform Small = DefaultImage.transform.GetChild(0);
        // Large grows and Small shrinks by half of deltaTime per frame, so going from scale 1 to
        // 1.25 takes about 0.5 s, and the way back takes as long again. The snap to Vector3.one
        // afterwards removes the overshoot of the last frame.
        while (Large.localScale.x < 1.25f)
        {
            Large.localScale = new Vector3(Large.localScale.x + Time.deltaTime / 2, Large.localScale.y + Time.deltaTime / 2,1);
            Small.localScale = new Vector3(Small.localScale.x - Time.deltaTime / 2, Small.localScale.y - Time.deltaTime / 2,1);
            yield return new WaitForEndOfFrame();
        }
        while (Large.localScale.x > 1 )
        {
            Large.localScale = new Vector3(Large.localScale.x - Time.deltaTime / 2, Large.localScale.y - Time.deltaTime / 2,1);
            Small.localScale = new Vector3(Small.localScale.x + Time.deltaTime / 2, Small.localScale.y + Time.deltaTime / 2,1);
            yield return new WaitForEndOfFrame();
        }
        Large.localScale = Vector3.one;
        Small.localScale = Vector3.one;
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < CompletionButtons.Length; i++)
        {   
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // The last button appears only if a next board exists. With 10 sprites, boards 0 to 8
            // show it and board 9 does not, which matches the Board++ in CompletionPanel.
            if (i == CompletionButtons.Length - 1)
            {
                if( Board < (FindObjectOfType<AllImages>().sprites.Length - 1))
                {
                    iTween.ScaleTo(CompletionButtons[i], Vector3.one, 1);
                }
               
            }
            else
            {
                iTween.ScaleTo(CompletionButtons[i], Vector3.one, 1);
            }
        }
 
       
        // iTween.ScaleTo starts its tween without waiting, so the result is shown while the
        // buttons are still growing.
        FindObjectOfType<ResultController>().ShowResult();
    }
    public void CompletionPanel()
    {
        Board++;
        // Finishing a tutorial board moves the tutorial on: the horizontal lock leads to the
        // vertical lock, and the vertical lock leads to free play. Each step saves its flag.
        if (InputHandler.HorizontalLock)
        {
            InputHandler.HorizontalLock = false;
            InputHandler.VerticalLock = true;
            PlayerPrefs.SetInt("FirstTutorial", 1);
        }
        else if(InputHandler.VerticalLock) {
           
            InputHandler.HorizontalLock = false;
            InputHandler.VerticalLock = false;
            PlayerPrefs.SetInt("SecondTutorial", 1);
        }
        Ads_Script.current.ShowFullScreenAd();

        GameObject.FindGameObjectWithTag("LoadingCanvas").GetComponent<SceneChangeController>().LoadLevel("GamePlay");
        SoundSettings.ClickSound.Play();
    }
    public void OnShare()
    {
        // Copies the board image into a new RGBA32 texture and shares the copy, which is destroyed
        // as soon as the share call returns. GetPixels needs the source texture to be readable.
        Texture2D screenTexture = new Texture2D(DefaultImage.sprite.texture.width, DefaultImage.sprite.texture.height, TextureFormat.RGBA32, false);
        screenTexture.SetPixels(DefaultImage.sprite.texture.GetPixels());
        screenTexture.Apply();

        GetComponent<Test>().ShareScreenshotWithText(screenTexture);
        Destroy(screenTexture);
        SoundSettings.ClickSound.Play();
    }

    public void OnSave()
	{
        NativeGallery.SaveImageToGallery(DefaultImage.sprite.texture.EncodeToPNG(), "PolySphere", System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png", null);
        // currentSelectedGameObject is the button just pressed. It is dimmed through its first
        // child image and disabled, so one press saves one image.
        UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.5f);
        UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
        StartCoroutine(wait());
        SoundSettings.ClickSound.Play();

    }
	public void OnRate()
	{
        PlayerPrefs.SetInt("AlreadyRated", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id="+ Application.identifier);
        SoundSettings.ClickSound.Play();
    }
    public void OnHome()
    {

        GameObject.FindGameObjectWithTag("LoadingCanvas").GetComponent<SceneChangeController>().LoadLevel("Gallery");
        SoundSettings.ClickSound.Play();

    }
    IEnumerator wait()
	{
        UnityEngine.UI.Text text = GameObject.FindGameObjectWithTag("Text").GetComponent<UnityEngine.UI.Text>();
        text.enabled = true;
        yield return new WaitForSeconds(1);
        text.enabled = false;
    }

    /// <summary>
    /// It removes itself from VideoDone whatever the outcome, so each watchVideoAd request handles
    /// one callback. It shows Text and hides HintButton only when isdone is true.
    /// </summary>
    public void rewardedEvent(bool isdone)
    {
      
        if(isdone)
        {
            
            RewardVideoAd();
        }
        GoogleMobileAdsDemoScript.VideoDone -= rewardedEvent;

    }
    public void watchVideoAd()
    {
        if (Ads_Script.current.ads.checkIsVideoLoaded() ||Ads_Script.current.IsInterReady())
        {
            // The handler is added before the ad is shown, so a completion raised during the show
            // is not missed.
            GoogleMobileAdsDemoScript.VideoDone += rewardedEvent;
            Ads_Script.current.ShowRewardedVideoAd();
        }
        else
        {
            Toast.current.Show("No Ad Available",1.5f);
        }
        SoundSettings.ClickSound.Play();
    }
    public void RewardVideoAd()
    {
        Text.SetActive(true);
        HintButton.SetActive(false);
    }
}
