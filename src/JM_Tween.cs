/*
 * Static helpers that each set a property to its start value at once, build a DOTween tween toward
 * the end value, and return it. Every tween runs on independent update, so it ignores
 * Time.timeScale, and it is killed when it completes. It gets only the start, complete and kill
 * callbacks that are not null.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JM_Tween  {
    #region Tween  Position

    /// <summary>
    ///  位移时间 延迟时间  起始位置  目标位置 动画类型
    /// </summary>
    public static Tweener SetTweenPos(GameObject obj, float Movetime, float delay,Vector3 startpos, Vector3 EndPos, Ease easytype = Ease.Unset, bool ISlocal = true, TweenCallback _OnStart = null, TweenCallback _onCompletet = null, TweenCallback _OnKill = null) {
        Tweener tween = null;
        if (!ISlocal) {
            // The start position is applied before the delay, so the object jumps there at once
            // and waits. ISlocal picks localPosition, relative to the parent, or world position.
            obj.transform.position = startpos;
            tween = DOTween.To(() => obj.transform.position, x => obj.transform.position = x, EndPos, Movetime);
        } else {
            obj.transform.localPosition = startpos;
            tween = DOTween.To(() => obj.transform.localPosition, x => obj.transform.localPosition = x, EndPos, Movetime);
        }
        tween.SetUpdate(true);
        // Delay is in seconds, like Movetime; for example, delay 0.5 and Movetime 1 end the move
        // 1.5 seconds after the call.
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        // With auto kill the returned tween is gone after it completes, so it can't be replayed;
        // keep it only to kill or check it early.
        tween.SetAutoKill(true);
        if (_OnStart != null) {
            // Assigning replaces any callback already on the tween; a null argument leaves it
            // untouched.
            tween.onStart = _OnStart;
        }
        if (_onCompletet != null) {
            tween.onComplete = _onCompletet;
        }
        if (_OnKill != null) {
            tween.onKill = _OnKill;
        }
        return tween;
    }

    public static Tweener SetRectTranfromTweenPos(RectTransform tran, float Movetime, float delay, Vector3 startpos, Vector3 EndPos, Ease easytype = Ease.Unset
        , TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        // anchoredPosition3D moves the UI element relative to its anchors, so start and end are in
        // anchor space, not world units.
        tran.anchoredPosition3D = startpos;
        tween = DOTween.To(() => tran.anchoredPosition3D, x => tran.anchoredPosition3D = x, EndPos, Movetime);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    public static Tweener SetTranfromTweenRot(GameObject obj, float Changetime, float delay, Vector3 startRot, Vector3 EndRot, bool ISlocal, Ease easytype = Ease.Unset, TweenCallback OnStart = null
        , TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        if (ISlocal) {
            obj.transform.localRotation = Quaternion.Euler(startRot);
            // DOLocalRotate and DORotate default to the shortest turn, so going from 0 to 270
            // degrees on one axis turns -90 degrees.
            tween = obj.transform.DOLocalRotate(EndRot, Changetime);
        } else {
            obj.transform.rotation = Quaternion.Euler(startRot);
            tween = obj.transform.DORotate(EndRot, Changetime);
        }
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    /// <summary>
    /// 大小动画
    /// </summary>
    public static Tweener SetTweenScale(GameObject obj, float Scaletime, float delay, Vector3 StartScale, Vector3 EndScale, Ease easytype = Ease.Unset, bool ISlocal = true, TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        obj.transform.localScale = StartScale;
        // DOScale drives localScale, the same property set to the start here; for example,
        // StartScale zero and EndScale one grow the object from nothing to its normal size.
        tween = obj.transform.DOScale(EndScale, Scaletime);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }
    #endregion


    #region Tween  Color
    /// <summary>
    /// 透明动画
    /// </summary>
    public static Tweener SetTweenColor(Image image, SpriteRenderer SR, float Chengetime, float delay, Color Startcolor, Color EndColor, Ease easytype = Ease.Unset,TweenCallback OnStart = null,TweenCallback onCompletet = null,TweenCallback OnKill = null) {
        Tweener tween = null;
        // Give one of the two targets. When both are set, each gets the start color and a tween,
        // but the returned tween and the settings below belong to the SpriteRenderer one.
        if (image != null) {
            image.color = Startcolor;
            tween = DOTween.To(() => image.color, x => image.color = x, EndColor, Chengetime);
        }
        if (SR != null) {
            SR.color = Startcolor;
            // The alpha channel of the color is tweened too, which is how fades are made.
            tween = DOTween.To(() => SR.color, x => SR.color = x, EndColor, Chengetime);
        }
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet!=null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    #endregion

    #region 滑动条动画
    /// <summary>
    /// 滑动条过渡动画
    /// </summary>
    public static Tweener SetDoSliderValue(Slider slider, float startvalue, float Endvalue, float Chengetime, float delay, Ease easytype = Ease.Unset,TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        // Setting slider.value clamps it to the slider's range and raises onValueChanged, both at
        // the start and on each tween step.
        slider.value = startvalue;
        tween = DOTween.To(() => slider.value, x => slider.value = x, Endvalue, Chengetime);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    public static Tweener DoCameraSize(Camera camera, float startvalue, float Endvalue, float Chengetime, float delay, Ease easytype = Ease.Unset, TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        // orthographicSize only affects the view of an orthographic camera; for example, going
        // from 5 to 3 zooms in, since a smaller size shows less of the world.
        camera.orthographicSize = startvalue;
        tween = DOTween.To(() => camera.orthographicSize, x => camera.orthographicSize = x, Endvalue, Chengetime);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    public static Tweener DoAudioVoluce(AudioSource AudioS, float startvalue, float Endvalue, float Chengetime, float delay, Ease easytype = Ease.Unset
       , TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {

        // Both ends are scaled by the project's VoiceValue: start 0, end 1 and VoiceValue 0.5 fade
        // from 0 to 0.5.
        startvalue = startvalue * Singleton<ProjectDef>.Instance.VoiceValue;
        Endvalue = Endvalue * Singleton<ProjectDef>.Instance.VoiceValue;
        // AudioSource.volume stays within 0 to 1, so a VoiceValue above 1 can't push past full
        // volume.
        AudioS.volume = startvalue;
        Tweener tween = null;
        tween = DOTween.To(() => AudioS.volume, x => AudioS.volume = x, Endvalue, Chengetime);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
            
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }

    public static Tweener DoImageFillAmount(Image Img, float startvalue,float Endvalue, float Changetime, float delay, Ease easytype = Ease.Unset,TweenCallback OnStart = null, TweenCallback onCompletet = null, TweenCallback OnKill = null) {
        Tweener tween = null;
        // Killing the tweens targeted at this Image first, then targeting the new tween at it,
        // keeps two fill animations from fighting; the next call can kill this one the same way.
        DOTween.Kill(Img);
        // The Image keeps fillAmount between 0 and 1, so values outside that range are clamped.
        Img.fillAmount = startvalue;
        tween = DOTween.To(() => Img.fillAmount, x => Img.fillAmount = x, Endvalue, Changetime);
        tween.SetTarget(Img);
        tween.SetUpdate(true);
        tween.SetDelay(delay);
        tween.SetEase(easytype);
        tween.SetAutoKill(true);
        if (OnStart != null) {
            tween.onStart = OnStart;
        }
        if (onCompletet != null) {
            tween.onComplete = onCompletet;
        }
        if (OnKill != null) {
            tween.onKill = OnKill;
        }
        return tween;
    }
    #endregion
}
