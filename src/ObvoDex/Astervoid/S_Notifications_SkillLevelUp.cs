/*
 * Drives one skill level-up notification with the same steps as the simple notification: hide the
 * content, set the text and hold time, fade in, hold, fade out and destroy. S_Notifications
 * instantiates it into the level-up container and calls the setters in order. It subscribes to
 * S_Notifications.OnNewLevelUpNotification rather than OnNewNotification, so only level-up
 * notifications push each other up. Simple notifications don't move it, and OnDestroy drops the
 * subscription.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ObvoDex.Astervoid
{
    public class S_Notifications_SkillLevelUp : MonoBehaviour
    {
        #region Variables
        #region Singleton

        #endregion

        #region References

        public TMP_Text myText;
        public Image myImage;
        public CanvasGroup myCanvasGroup;
        /// <summary>
        /// Hold time in seconds at full opacity; S_Notifications passes
        /// skillLevelUPNotificationDuration here.
        /// </summary>
        public float duration;
        #endregion

        #region Settings
        public float newNotificationOffset = 85;
        #endregion

        #region Events
        public delegate void NewNotification();
        public static event NewNotification OnNewNotification;
        #endregion
        #endregion
        #region Build-In Methods

        private void Awake()
        {
            // The event for this object's own creation is raised before it is made, so it does not
            // move it.
            S_Notifications.OnNewLevelUpNotification += NewNotificationWasSend;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Unlike the simple notification, the image object is hidden only when it already has a
        /// sprite; an image without a sprite keeps its current active state.
        /// </summary>
        public void BeginNotification()
        {
            if (myText.text != null)
                myText.enabled = false;
            if (myImage != null && myImage.sprite != null)
                myImage.gameObject.SetActive(false);
        }
        private void OnDestroy()
        {
            S_Notifications.OnNewLevelUpNotification -= NewNotificationWasSend;
        }
        public void SetNotificationText(string text)
        {
            myText.enabled = true;
            myText.text = text;
        }
        /// <summary>
        /// Reactivates the image object in case BeginNotification turned it off.
        /// </summary>
        public void SetNotificationImage(Sprite sprite)
        {
            myImage.enabled = true;
            myImage.gameObject.SetActive(true);
            myImage.sprite = sprite;
        }
        public void SetDuration(float duration)
        {
            this.duration = duration;
        }
        public void StartNotification()
        {
            // Resetting alpha to zero makes the fade-in start from fully transparent.
            myCanvasGroup.alpha = 0;
            StartCoroutine(Coroutine_Notification());
        }
        #endregion
        #region Private Methods
        IEnumerator Coroutine_Notification()
        {
            // Fade-in gains 3 alpha per second, taking about 0.33 seconds.
            while (myCanvasGroup.alpha < 1)
            {
                myCanvasGroup.alpha += 3 * Time.deltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(duration);
            // Fade-out loses 2 alpha per second, about 0.5 seconds, so a 3 second hold lasts
            // roughly 3.83 seconds in all.
            while (myCanvasGroup.alpha > 0)
            {
                myCanvasGroup.alpha -= 2 * Time.deltaTime;
                yield return null;
            }
            // OnDestroy then unsubscribes from the level-up event.
            Destroy(gameObject);
        }
        /// <summary>
        /// Shifts up 85 anchored units per new level-up notification, the ones that share its
        /// container.
        /// </summary>
        private void NewNotificationWasSend()
        {
            (transform as RectTransform).anchoredPosition += Vector2.up * newNotificationOffset;
        }
        #endregion
    }
}
