/*
 * StartGame loads the scene whose build index is saved under Level No., defaulting to 1, and
 * SetBtn makes an SDK request unless symbol matches one value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainCanvas : MonoBehaviour
{
    int levelNumber;

    public void StartGame()
    {
        levelNumber = PlayerPrefs.GetInt("Level No.", 1);
        SceneManager.LoadScene(levelNumber);
    }

    public void SetBtn()
    {
        if (SDKManager.GetInstance().symbol != "OPPO")
        {
            SDKManager.GetInstance().AdShowRequest_Unity(3, 1001, "点击设置", null);
        }
    }
}
