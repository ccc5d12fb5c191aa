/*
 * Shows a consent panel until the player accepts. TongYi stores tongyi as 1 in PlayerPrefs, so
 * later Start calls hide the panel at once, and BuTongYi quits the application. Both accepting
 * paths make the same SDK request when symbol matches one value.
 */
using UnityEngine;

public class TiaoKuan : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("tongyi") == 1)
        {
            this.gameObject.SetActive(false);
            if (SDKManager.GetInstance().symbol == "VIVO")
            {
                SDKManager.GetInstance().AdShowRequest_Unity(7, 5001, "", null);
            }
        }
    }
    void Update()
    {

    }
    public void OpenYinSi()
    {
        Application.OpenURL("http://203.0.113.10:8001/privacy/privacy_app.html");
    }
    public void OpenYongHu()
    {
        Application.OpenURL("http://203.0.113.10:8001/privacy/user_agreement_app.html");
    }
    public void TongYi()
    {
        this.gameObject.SetActive(false);
        PlayerPrefs.SetInt("tongyi", 1);
        if (SDKManager.GetInstance().symbol == "VIVO")
        {
            SDKManager.GetInstance().AdShowRequest_Unity(7, 5001, "", null);
        }
    }
    public void BuTongYi()
    {
        Application.Quit();
    }
}
