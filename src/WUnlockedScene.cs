/*
 * Announces a newly unlocked scene. InitWithData shows the scene's description, name and preview
 * and registers the window as unblockable. OnWindowClosed removes that registration and only then
 * calls UnlockScene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WUnlockedScene : MonoBehaviour 
{
    public TextMeshProUGUI descText;
    public TextMeshProUGUI sceneNameText;
    public Image sceneImg;
    
    LevelSelectSceneController lsController;
    int sceneIdx;
 
    private void InitWithData(int sceneIdx)
    {
        // sceneIdx must be a valid index into previewBackgroundSprites.
        lsController = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>();
        this.sceneIdx = sceneIdx;
        descText.SetText(lsController.GetUnlockedDescription(sceneIdx));
        sceneNameText.SetText(HOUtilities.GetHOSceneNameFromIdx(sceneIdx));
        sceneImg.sprite = lsController.previewBackgroundSprites[sceneIdx];
        Core.Instance.SetUnblockableObject(gameObject);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        
        switch (btnName)
        {
            // Both buttons only close the window; the unlock itself happens in OnWindowClosed.
            case "close":
            case "ok":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    private void OnWindowClosed()
    {
        Core.Instance.RemoveUnblockableObject(gameObject);
        lsController.UnlockScene(sceneIdx);
    }
}
