/*
 * Coordinates cameras and the end of a level. Awake publishes the component as a static instance
 * and widens every virtual camera's field of view for two specific screen sizes. ActiveCam leaves
 * at most one camera object enabled. Each panel method plays a clip, then waits two seconds, makes
 * an SDK request chosen by the scene build index and shows the matching panel. The Player calls
 * GeneralPaneOff, one panel method and PlayerRank when it reaches the finish, so rank counts the
 * finishes already recorded. audioSource is only fetched in Start, so the panel methods rely on
 * Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each Awake, so it points at the most recently awakened manager.
    /// </summary>
    public static GameManager instance;
    public List<GameObject> cams;
    public int rank;

    [Header("Sounds")]
    public AudioClip levelCompleteSound;
    public AudioClip levelFailSound;
    AudioSource audioSource;

    [Header("Panels")]
    public GameObject generalPanel;
    public GameObject levelCompletePanel;
    public GameObject levelFailPanel;

    [Header("Particle effects")]
    public List<GameObject> popParticleEffects;

    int screenWidth;
    int screenHeight;
    

    void Awake()
    {
        instance = this;

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // Only exact pixel matches change the lens: 720 by 1280 gets 60 degrees, 1080 by 2340 or
        // 2400 gets 70, and every other resolution keeps the values set on the cameras.
        if (screenWidth == 720 && screenHeight == 1280)
        {
            for (int i = 0; i < cams.Count; i++)
            {
                cams[i].GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = 60f;
            }
        }

        if (screenWidth == 1080)
        {
            if (screenHeight == 2340 || screenHeight == 2400)
            {
                for (int i = 0; i < cams.Count; i++)
                {
                    cams[i].GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = 70f;
                }
            }
        }
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void ActiveCam(int CamNum)
    {
        // The argument is 1-based: ActiveCam(1) enables cams[0] and disables the rest, while 0 or
        // a number above the count disables every camera.
        CamNum--;
        
        for (int i = 0; i < cams.Count; i++)
        {
            if(i == CamNum)
            {
                cams[i].SetActive(true);
            }
            else
            {
                cams[i].SetActive(false);
            } 
        }
    }

    public void LevelCompletePanelOn()
    {
        PopParticlesOn();
        audioSource.PlayOneShot(levelCompleteSound);
        StartCoroutine(LevelCompleteDelay());
    }

    public void LevelFailPanelOn()
    {
        audioSource.PlayOneShot(levelFailSound);
        StartCoroutine(LevelFailDelay());
    }

    public void GeneralPaneOff()
    {
        generalPanel.SetActive(false);
    }

    public void PopParticlesOn()
    {
        for (int i = 0; i < popParticleEffects.Count; i++)
        {
            popParticleEffects[i].SetActive(true);
        }
    }

    public void PlayerRank()
    {
        rank++;
    }

    IEnumerator LevelCompleteDelay()
    {
        yield return new WaitForSeconds(2f);

        if (SceneManager.GetActiveScene().buildIndex != 1)
        {
            // The build index decides the request: index 6 gives 6 % 3 == 0 and sends 4, 2001;
            // index 4 sends 3, 1001; index 1 sends nothing.
            if (SceneManager.GetActiveScene().buildIndex % 3 == 0)
            {
                SDKManager.GetInstance().AdShowRequest_Unity(4, 2001, "游戏通关视频", null);
            }
            else
            {
                SDKManager.GetInstance().AdShowRequest_Unity(3, 1001, "游戏通关插屏", null);
            }
        }
        
        levelCompletePanel.SetActive(true);
    }
    IEnumerator LevelFailDelay()
    {
        yield return new WaitForSeconds(2f);

        if (SceneManager.GetActiveScene().buildIndex != 1)
        {
            if (SceneManager.GetActiveScene().buildIndex % 3 == 0)
            {
                SDKManager.GetInstance().AdShowRequest_Unity(4, 2001, "游戏通关视频", null);
            }
            else
            {
                SDKManager.GetInstance().AdShowRequest_Unity(3, 1001, "游戏通关插屏", null);
            }
        }

        levelFailPanel.SetActive(true);
    }
}
