/*
 * Drives the lifetime of one notification: it hides its text and image, takes text, an optional
 * sprite and a hold time, then fades in, holds, fades out and destroys itself. S_Notifications
 * calls BeginNotification, SetNotificationText, SetDuration and StartNotification in that order
 * right after instantiating the prefab. While alive it listens to
 * S_Notifications.OnNewNotification and moves up by a fixed offset whenever a newer notification
 * appears, and it unsubscribes in OnDestroy.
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
    public class S_Notifications_SingleNotification : MonoBehaviour
    {
        #region Variables
        #region Singleton

        #endregion

        #region References

        public TMP_Text myText;
        public Image myImage;
        public CanvasGroup myCanvasGroup;
        /// <summary>
        /// Seconds held at full opacity between fade-in and fade-out; SetDuration sets it before
        /// StartNotification.
        /// </summary>
        public float duration;
        #endregion

        #region Settings
        /// <summary>
        /// Anchored units moved up per newer notification; with 85, two later notifications lift
        /// this one by 170.
        /// </summary>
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
            // The event for its own creation is raised before it is made, so it does not move
            // itself; subscribing at once lets a second notification in the same frame move it.
            S_Notifications.OnNewNotification += NewNotificationWasSend;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Hides the text and image so that only content set afterwards shows; SetNotificationText
        /// turns the text back on.
        /// </summary>
        public void BeginNotification()
        {
            if (myText.text != null)
                myText.enabled = false;
            if (myImage != null)
                myImage.gameObject.SetActive(false);
        }
        private void OnDestroy()
        {
            S_Notifications.OnNewNotification -= NewNotificationWasSend;
        }
        public void SetNotificationText(string text)
        {
            myText.enabled = true;
            myText.text = text;
        }
        /// <summary>
        /// Needs to come after BeginNotification, because that call deactivates the image object
        /// and this one reactivates it.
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
            // Starting fully transparent makes the fade-in always run up from zero.
            myCanvasGroup.alpha = 0;
            StartCoroutine(Coroutine_Notification());
        }
        #endregion
        #region Private Methods
        IEnumerator Coroutine_Notification()
        {
            // At 3 alpha per second the fade-in takes about a third of a second.
            while (myCanvasGroup.alpha < 1)
            {
                myCanvasGroup.alpha += 3 * Time.deltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(duration);
            // At 2 per second the fade-out takes about half a second, so a 3 second hold gives
            // roughly 3.83 seconds on screen.
            while (myCanvasGroup.alpha > 0)
            {
                myCanvasGroup.alpha -= 2 * Time.deltaTime;
                yield return null;
            }
            // Destroying runs OnDestroy, which removes the handler from the static event.
            Destroy(gameObject);
        }
        /// <summary>
        /// Runs on every living notification each time a newer one is announced, so older ones
        /// stack upward.
        /// </summary>
        private void NewNotificationWasSend()
        {
            (transform as RectTransform).anchoredPosition += Vector2.up * newNotificationOffset;
        }
        #endregion
    }
}
