/*
 * Lets the player paint a board's beads by pressing on them and saves each painted bead in
 * PlayerPrefs. A press on a grey bead gives it StatusController.BeadColor, stores that colour
 * under keys built from Board and the bead's index, and animates its cylinder into place. When no
 * bead in selectedSpikes is grey any more, the current colour's entry is hidden; when no entry is
 * left, a screenshot follows after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayController : MonoBehaviour
{
    public Transform Parent;
    public List<GameObject> selectedSpikes;
    public GameObject CurrentlySelectedButton;
    public GameObject Content;
    public ScreenShotTaker script;
    public GameObject[] ObjectToOff;
    // Start is called before the first frame update
    // Restores the saved beads and the finished colours of this board.
    void Start()
    {
        for (int i = 0; i < Parent.childCount; i++)
        {
            // Keys look like "Board3,Bead12", with ",Color.r" and the like appended for the
            // channels. A bead counts as painted only when the first key reads "Saved", so the
            // empty string written by DeletePlayerPrefs means unpainted.
            string bead = "Board" + GameGenerator.Board + ",Bead" + i;
            if (PlayerPrefs.GetString(bead) != "Saved")
                continue;
            Color color = new Color(PlayerPrefs.GetFloat(bead + ",Color.r"), PlayerPrefs.GetFloat(bead + ",Color.g"), PlayerPrefs.GetFloat(bead + ",Color.b"), 1);
            Transform cylinder = Parent.GetChild(i).GetChild(0);
            cylinder.parent.GetComponent<MeshRenderer>().material.SetColor("_Color", color);
            cylinder.GetComponent<MeshRenderer>().material.SetColor("_Color", color);
            cylinder.gameObject.SetActive(true);
            cylinder.localPosition = Vector3.zero;
            cylinder.localEulerAngles = Vector3.zero;
            // Restored beads get the rest pose directly and lose their collider, so Update can
            // neither hit nor repaint them.
            cylinder.parent.GetComponent<BoxCollider>().enabled = false;
        }
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            if (PlayerPrefs.GetString("Board" + GameGenerator.Board + ",ColorButton" + i) == "False")
                Content.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {   
        // GetMouseButton stays true while the button is held, so dragging paints each grey bead
        // the ray crosses, one per frame.
        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
          
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                // Grey (0.3, 0.3, 0.3, 1) marks an unpainted bead. Any grey bead that is hit gets
                // the current colour, whether or not it is in selectedSpikes.
                if (isEqual(hit.collider.GetComponent<MeshRenderer>().material.GetColor("_Color"), new Color(0.3f, 0.3f, 0.3f, 1)))
                {
                    hit.collider.GetComponent<MeshRenderer>().material.SetColor("_Color", StatusController.BeadColor);
                    hit.collider.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetColor("_Color", StatusController.BeadColor);
                    PlayerPrefs.SetString("Board" + GameGenerator.Board + ",Bead" + hit.collider.transform.GetSiblingIndex(), "Saved");
                    PlayerPrefs.SetFloat("Board" + GameGenerator.Board + ",Bead" + hit.collider.transform.GetSiblingIndex() + ",Color.r", StatusController.BeadColor.r);
                    PlayerPrefs.SetFloat("Board" + GameGenerator.Board + ",Bead" + hit.collider.transform.GetSiblingIndex() + ",Color.g", StatusController.BeadColor.g);
                    PlayerPrefs.SetFloat("Board" + GameGenerator.Board + ",Bead" + hit.collider.transform.GetSiblingIndex() + ",Color.b", StatusController.BeadColor.b);
                    StartCoroutine(CylinderAdjustment(hit.collider.transform.GetChild(0)));
                    // The check runs after the new colour is set, so the bead just painted already
                    // counts.
                    CheckTheCompletionOfColor();
                    hit.collider.enabled = false;
                }
                
             
            
            }
        }
    }
    IEnumerator CylinderAdjustment(Transform cylinder)
    {
        cylinder.gameObject.SetActive(true);
        // The start pose tilts the cylinder to -30 degrees, which localEulerAngles reports as 330.
        // It turns at 100 degrees per second until it passes 360 and wraps to near 0, about 0.3 s,
        // then slides to z 0, e.g. from the 0.02 set by CylinderReAdjustment.
        while (cylinder.localEulerAngles.x >= 330)
        {
            cylinder.localEulerAngles = new Vector3(cylinder.localEulerAngles.x + (Time.deltaTime*100), 0, 0);
            yield return new WaitForEndOfFrame();
        }
        // Lerp approaches 0 without reaching it, so the loop ends close to 0 and sets 0 itself.
        while (cylinder.localPosition.z > 0.0001f)
        {
            float tempZ = Mathf.Lerp(cylinder.localPosition.z, 0, Time.deltaTime * 10);
            cylinder.localPosition = new Vector3(0, 0, tempZ);
            yield return new WaitForEndOfFrame();
        }
        cylinder.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Compares each channel exactly, with no tolerance, so a colour matches the grey only if its
    /// channels are exactly 0.3f and its alpha is 1.
    /// </summary>
    bool isEqual(Color c1, Color c2)
    {
        if (c1.r != c2.r)
            return false;

        if (c1.g != c2.g)
            return false;

        if (c1.b != c2.b)
            return false;

        if (c1.a != c2.a)
            return false;

        return true;
    }
    public void DeletePlayerPrefs()
    {
        // Marks every bead unpainted by writing an empty string to its "Saved" key. The colour
        // keys stay, but Start ignores them.
        for (int i = 0; i < Parent.childCount; i++)
        {
            PlayerPrefs.SetString("Board" + GameGenerator.Board + ",Bead" + i, string.Empty);

        }
    }
    public void Reset()
    {
        PlayerPrefs.SetString(GameGenerator.Board + "IsCompleted", string.Empty);
        DeletePlayerPrefs();
        StartCoroutine(ReNew());

    }
    /// <summary>
    /// Turns each bead grey, turns its collider back on, and hides its cylinder in the start pose.
    /// After one frame, every colour entry is shown again and its saved flag is cleared.
    /// </summary>
    IEnumerator ReNew()
    {
        for(int i = Parent.childCount-1; i >=0;i -- )
        {
            CylinderReAdjustment(Parent.GetChild(i).GetChild(0));
            
        }
        yield return null;
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            Content.transform.GetChild(i).gameObject.SetActive(true);
            PlayerPrefs.SetString("Board" + GameGenerator.Board + ",ColorButton" + i, string.Empty);
        }

    
    }
    void CylinderReAdjustment(Transform cylinder)
    {
        
        
        cylinder.parent.GetComponent<BoxCollider>().enabled = true;
        cylinder.parent.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(0.3f, 0.3f, 0.3f, 1));
        cylinder.parent.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
        
        cylinder.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(0.3f, 0.3f, 0.3f, 1));
        cylinder.localPosition = new Vector3(0, 0, 0.02f);
        cylinder.localEulerAngles = new Vector3(-30, 0, 0);
        cylinder.gameObject.SetActive(false);
        cylinder.parent.parent = Parent;
    }
    /// <summary>
    /// Returns false at the first bead of the current colour that is still grey. Otherwise the
    /// parent of CurrentlySelectedButton is hidden and saved as "False" under its sibling index,
    /// the index Start checks against Content's children. The game ends only when no sibling of
    /// that parent is active.
    /// </summary>
    bool CheckTheCompletionOfColor()
    {
        for (int i = 0; i < selectedSpikes.Count; i++)
        {
            if (isEqual(selectedSpikes[i].GetComponent<MeshRenderer>().material.GetColor("_Color"), new Color(0.3f, 0.3f, 0.3f, 1)))
            {
                return false;
            }
        }
        
        CurrentlySelectedButton.transform.parent.gameObject.SetActive(false);
        PlayerPrefs.SetString("Board" + GameGenerator.Board + ",ColorButton" + CurrentlySelectedButton.transform.parent.GetSiblingIndex(), "False");
        CheckTheCompletionOfGame();
        return true;
    }
    void CheckTheCompletionOfGame()
    {
        for(int i = 0; i < CurrentlySelectedButton.transform.parent.parent.childCount; i++)
        {
            if (CurrentlySelectedButton.transform.parent.parent.GetChild(i).gameObject.activeSelf)
                return;
        }
        for(int i =0; i < ObjectToOff.Length; i++)
        {
            ObjectToOff[i].SetActive(false);
        }
        // Invoke calls the method by its name after 1 s, so GameCompletion must keep that name.
        Invoke("GameCompletion", 1);
    }

    void GameCompletion()
    {
        // Same key that GameGenerator.GameCompletion writes and Reset clears, e.g. "4IsCompleted"
        // for board 4.
        PlayerPrefs.SetString(GameGenerator.Board + "IsCompleted", "Completed");
        Debug.Log(GameGenerator.Board + "IsCompleted == "+PlayerPrefs.GetString(GameGenerator.Board + "IsCompleted"));

        script.TakeScreenShot();
        Debug.Log("GameIsCompleted");
    }
}
