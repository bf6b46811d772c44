/*
 * Captures game scenes into a Texture2D by rendering a chosen camera into a temporary render
 * texture and reading its pixels back. In-game and super-rich shots look up a dedicated camera by
 * object name and keep the image for GetShotImg and SavetoFileSelf. Sharing shots render the main
 * camera at screen size with the UI camera turned off, stamp an optional watermark near the
 * bottom-right corner, write a PNG, and poll until the file exists before reporting success.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System;
using Champion.UI;
using Evdebex;
using Evdebex.MatchRound;
using TelteRex;

public class ScreenShotManager : MonoSingleton<ScreenShotManager>
{
    /// <summary>
    /// Last captured image; set back to null when a new in-game or super-rich capture starts, so it
    /// stays null if that capture finds no camera.
    /// </summary>
    private Texture2D scrShotImg;
    private Camera cameraCapture;
    private int resWidth = 1280;
    private int resHeight = 768;

    private readonly string _ingameCamereName = "IngameScreenShotCamera";
    private readonly string _superrichCamereName = "SuperrichScreenShotCamera";
    
    public Texture2D GetShotImg()
    {
        return scrShotImg;
    }

    private Camera GetCameraForScreenShot(string camera)
    {
        // FindObjectsOfTypeAll also returns inactive cameras, which is why TakeShot activates the
        // camera before rendering. The first camera whose object name matches is used.
        var allCameras = Resources.FindObjectsOfTypeAll(typeof(Camera));
        foreach (Camera cam in allCameras)
        {
            if (cam.gameObject.name.CompareTo(camera) == 0)
            {
                return cam;
            }
        }
        return null;
    }

    public enum ScrennShotEventType
    {
        InGame, //인게임 경기 전체샷
        SuperRich, //슈퍼리치 샷
    }
    
    public void Shot(ScrennShotEventType type)
    {
        switch(type)
        {
            case ScrennShotEventType.InGame:
            {
                // The capture is skipped only when the match is not a photo match, the selected
                // NPC is already cleared, and that NPC's result grade is Fail.
                bool isNotMainStage = ( !MonoSingleton<GameManager>.instance.isPhotoMatch
                    && MonoSingleton<PCDataManager>.instance.IsClearNpc(MonoSingleton<Npc>.instance.selectArcadeNpcID));
                if( isNotMainStage )
                {
                    MatchResultGradeData gradeData = ArcadeRewardData.GetMatchResultGrade(MonoSingleton<Npc>.instance.selectArcadeNpcID);
                    bool isFailGradeRecord = (gradeData.Grade == MatchResultGrade.Fail);
                    if( isFailGradeRecord )
                    {
                        return;
                    }
                }

                ShotIngame();
            }
            break;
            case ScrennShotEventType.SuperRich:
                ShotSuperRich();
                break;            
            default:
                break;
        }
    }

    public void ShotForSharing(string filePath, Texture watermark, Action<bool> callback = null)
    {
        // A 16-bit depth buffer is tried first and a 24-bit one as a fallback; when neither is
        // returned, the callback gets false.
        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        if(rt == null)
        {
            rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
            if(rt == null)
            {
                if(callback != null)
                    callback(false);
                return;
            }
        }

        var mainCamera = Camera.main;
        Camera uiCamera = null;
        if (UIManager.available && UIManager.instance.Root != null)
        {
            uiCamera = UIManager.instance.Root.GetComponent<Camera>();
        }
        // The UI camera is off only for the render and save, then turned back on.
        if (uiCamera != null)
        {
            uiCamera.enabled = false;
        }

        // TakeShot releases rt when done, so it must not be used after this call.
        TakeShot(mainCamera, rt, watermark);
        SaveToFile(scrShotImg, filePath);

        if (uiCamera != null)
        {
            uiCamera.enabled = true;
        }

        if (callback != null)
        {
            // Writing is synchronous, but success is still judged by whether the file shows up on
            // disk.
            StartCoroutine(WaitFileSave(filePath, callback));
        }
    }

    private IEnumerator WaitFileSave(string filePath, Action<bool> callback)
    {
        float elapsed = 0;
        float updateTerm = 0.05f;
        float timeout = 10f;
        // Checks every 0.05 seconds for up to 10 seconds, about 200 checks, then reports whatever
        // File.Exists says.
        while (false == File.Exists(filePath))
        {
            yield return YieldInstructionCache.WaitForSeconds(updateTerm);
            elapsed += updateTerm;

            if (elapsed >= timeout)
                break;
        }

        var success = File.Exists(filePath);
        callback?.Invoke(success);
    }

    private void ShotIngame()
    {
        scrShotImg = null;

        cameraCapture = GetCameraForScreenShot(_ingameCamereName);
        TakeShot(cameraCapture);
    }

    private void ShotSuperRich()
    {
        scrShotImg = null;

        cameraCapture = GetCameraForScreenShot(_superrichCamereName);
        if(null == cameraCapture)
            return;

        {// 필요한 컬링 마스크 설정
            LayerMask cullingMask = cameraCapture.cullingMask;
            // Adds the Boxer and SUPER_RICH layers to this camera's culling mask; the change stays
            // on the camera after the shot.
            cullingMask = cullingMask.AddToMask("Boxer", "SUPER_RICH");
            cameraCapture.cullingMask = cullingMask;
        }

        TakeShot(cameraCapture);
    }

    private void TakeShot(Camera capture, RenderTexture rt = null, Texture watermark = null)
    {
        if (capture == null)
        {
            return;
        }

        // The camera's active state is saved here and restored at the end, so cameras found
        // inactive go back to inactive.
        bool prevActive = capture.gameObject.activeSelf;
        capture.gameObject.SetActive(true);

        if (rt == null)
        {
            rt = RenderTexture.GetTemporary(resWidth, resHeight, 16);
        }

        // ReadPixels reads from RenderTexture.active, so rt must be active before the pixels are
        // copied.
        RenderTexture.active = rt;
        capture.targetTexture = rt;
        capture.Render();

        if(watermark != null)
        {
            // The watermark is 22% of the texture width, keeps its aspect ratio, and sits 2.34% of
            // the width from the right edge. For a 1280-wide texture: padding 29.952, width 281.6,
            // x 968.448, y offset 14.976; a 200x100 watermark gets height 140.8.
            float waterMarkAspectRatio = (float)watermark.width / (float)watermark.height;
            float padding = rt.width * 0.0234f;
            float watermarkRescaledWidth = rt.width * 0.22f;
            float watermarkRescaledHeight = watermarkRescaledWidth / waterMarkAspectRatio;
            float watermarkStartX = rt.width - padding - watermarkRescaledWidth;
            float watermarkoffsetY = padding * 0.5f;
            Rect watermarkRect = new Rect(watermarkStartX, watermarkoffsetY, watermarkRescaledWidth, watermarkRescaledHeight);
            Graphics.DrawTexture(watermarkRect, watermark);
        }

        scrShotImg = new Texture2D(rt.width, rt.height);
        scrShotImg.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        scrShotImg.Apply();

        // The camera target and active render texture are cleared before the temporary texture is
        // released.
        capture.targetTexture = null;
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);

        capture.gameObject.SetActive(prevActive);
    }

    public void SavetoFileSelf()
    {
        SaveToFile(scrShotImg, MaldivesResources.facebookImgPath);
    }

    /// <summary>
    /// A null image writes nothing; any file error is swallowed, so a failed write shows up only as
    /// a missing file.
    /// </summary>
    private void SaveToFile(Texture2D screenShot, string imagePath)
    {
        if (screenShot == null)
            return;

        try
        {
            // An existing file is deleted first, so it is replaced rather than kept.
            if(File.Exists(imagePath))
            {
                File.Delete(imagePath);
            }

            byte[] bytes = screenShot.EncodeToPNG();
            File.WriteAllBytes(imagePath, bytes);
        }
        catch (System.Exception)
        {
        }
    }

    public override void OnReset()
    {
    }

    public void ResetScreenshot()
    {
        scrShotImg = null;
    }
}
