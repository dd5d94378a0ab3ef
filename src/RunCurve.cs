/*
 * Moves the GameObject along a quadratic Bézier curve in local coordinates after a delay, driven
 * frame by frame from Update. Run stores the three points and the timing, snaps to the start and
 * enables the component. Update fires the start callback on the first frame inside the run window
 * and the end callback once on arrival, then disables the component on the frame after.
 */
using UnityEngine;
using DG.Tweening;


    public class RunCurve : MonoBehaviour
    {
        public Vector3 StartPos, CenterPos, EndPos;
        public float RunTime;
        public float Delay;
        private bool RunState;
        private float tim;
        private float Progress;
        private bool Localpos = true;

        private bool runing;
        
        private GMPrompts.CloseEvent EndAct;
        private GMPrompts.CloseEvent StartAct;
        private bool StopMove;
        private bool StartRun;

        public void Run(Vector3 startPos, Vector3 centerpos, Vector3 endpos, float runTime, float dealy, GMPrompts.CloseEvent _StartAct = null, GMPrompts.CloseEvent _EndAct = null)
        {
            StartPos = startPos;
            CenterPos = centerpos;
            EndPos = endpos;
            RunTime = runTime;
            Delay = dealy;
            runing = false;

            EndAct = _EndAct;
            StartAct = _StartAct;

            tim = 0f;

            StopMove = false;
            StartRun = false;

            transform.localPosition = startPos;
            enabled = true;
        }

        void Update()
        {
            tim += Time.deltaTime;

            if (tim > Delay)
            {
                // With RunTime 0, or a frame long enough to pass the whole window, this branch
                // comes first. In that case StartAct is never called and the object jumps straight
                // to EndPos.
                if (tim > RunTime + Delay)
                {
                    if (!StopMove)
                    {
                        transform.localPosition = EndPos;
                        if (EndAct != null)
                            EndAct();
                        StopMove = true;
                    }
                    else
                        enabled = false;
                    return;
                }
                if (!StartRun)
                {
                    StartRun = true;
                    if (StartAct != null)
                        StartAct();
                }
                // Progress runs from 0 to 1 over RunTime. With start (0,0,0), center (0,2,0), end
                // (2,0,0) and Progress 0.5, the weights are 0.25, 0.5 and 0.25, giving (0.5,1,0).
                Progress = (tim - Delay) / RunTime;
                transform.localPosition = (1 - Progress) * (1 - Progress) * StartPos + 2 * Progress * (1 - Progress) * CenterPos +
                                            Progress * Progress * EndPos;
            }
        }

        public void Scale(float ScaleTime, float Delay)
        {
            // Scales from one to zero with Ease.InBack; the last argument deactivates the
            // GameObject when JM_Tween invokes it.
            JM_Tween.SetTweenScale(gameObject, ScaleTime, Delay, Vector3.one, Vector3.zero, Ease.InBack, true, null, null, () =>
            {
                gameObject.SetActive(false);
            });
        }
    }
