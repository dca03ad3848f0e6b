/*
 * Applies hit pauses, camera shakes and slow-motion close-ups by changing Time.timeScale and the
 * Perlin noise gain of the main virtual camera. The waiting flag makes ExecuteHitPause skip while
 * any effect runs, while CloseUp cancels running coroutines and takes over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class HitPause : Singleton<HitPause>
{
    public float hitPauseTime = 0.1f;
    public float cameraShakeTime = 0.4f;
    public float cameraShakeIntensity = 3f;

    bool waiting = false;
    CinemachineBasicMultiChannelPerlin perlin;

    void Start()
    {
        perlin = GameManager.Instance.MainCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    public void CloseUp(CinemachineVirtualCamera camera)
    {
        if (waiting)
        {
            // Ends the running pause and shakes, so none of them resets the time scale or waiting
            // during the close-up.
            StopAllCoroutines();
            perlin.m_AmplitudeGain = 0f;
        }
        waiting = true;
        StartCoroutine(TimeSlowAndRecover(camera));
    }

    /// <summary>
    /// Cinemachine shows the highest-priority live camera; this one goes to 12 for the slow motion
    /// and 9 after. Time scale climbs 0.05 per quarter second of real time until above 0.5, about
    /// ten steps or two and a half seconds.
    /// </summary>
    private IEnumerator TimeSlowAndRecover(CinemachineVirtualCamera camera)
    {
        camera.Priority = 12;
        Time.timeScale = 0;
        while (Time.timeScale <= 0.5f)
        {
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1, 0.05f);
            yield return new WaitForSecondsRealtime(0.25f);
        }
        camera.Priority = 9;
        Time.timeScale = 1;
        waiting = false;
    }

    public void ExecuteHitPause(float cameraShakeIntensity = 3f)
    {
        if (waiting)
        {
            return;
        }
        perlin.m_AmplitudeGain = cameraShakeIntensity;
        Time.timeScale = 0;
        waiting = true;
        StartCoroutine(TimeStop());
        StartCoroutine(CameraShake());
    }

    /// <summary>
    /// Waits in real time, since a scaled wait would never finish at time scale 0.
    /// </summary>
    IEnumerator TimeStop()
    {
        yield return new WaitForSecondsRealtime(hitPauseTime);
        Time.timeScale = 1;
    }

    IEnumerator CameraShake()
    {
        // Scaled time, so this wait only starts counting once TimeStop restores the time scale;
        // the shake lasts hitPauseTime real seconds plus cameraShakeTime.
        yield return new WaitForSeconds(cameraShakeTime);
        perlin.m_AmplitudeGain = 0f;
        waiting = false;
    }

    /// <summary>
    /// Does not check waiting, and sets it so hit pauses are skipped until this shake ends.
    /// </summary>
    public void ExecuteCameraShake(float cameraShakeIntensity = 3f, float time = 1f)
    {
        waiting = true;
        perlin.m_AmplitudeGain = cameraShakeIntensity;
        StartCoroutine(NewCameraShake(time));
    }

    IEnumerator NewCameraShake(float time)
    {
        yield return new WaitForSeconds(time);
        perlin.m_AmplitudeGain = 0f;
        waiting = false;
    }
}
