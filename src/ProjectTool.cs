/*
 * Keeps a whole-second countdown in ShortMessageTimeCountDown, exposed through the static Instance
 * that Awake points at the most recently awakened component.
 */
using UnityEngine;


    public class ProjectTool : MonoBehaviour
    {
        static public ProjectTool Instance = null;
        public int ShortMessageTimeCountDown;
        void Awake()
        {
            Instance = this;
        }

        public void SetShortMessageTimeCounDown(int StartTime)
        {
            ShortMessageTimeCountDown = StartTime;
            // Cancelling first stops a restart from stacking a second repeating invoke. For
            // example, StartTime 3 reads 2, 1 and 0 at one, two and three seconds, then stops.
            CancelInvoke("CountDown");
            InvokeRepeating("CountDown", 1.0f, 1.0f);
        }
        void CountDown()
        {
            ShortMessageTimeCountDown--;
            if (ShortMessageTimeCountDown <= 0)
            {
                CancelInvoke("CountDown");
                ShortMessageTimeCountDown = 0;
            }
        }
        
    }
