using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ObvoDex.Astervoid
{
    /// <summary>
    /// Spawns notifications into two containers and raises each container's event so the ones
    /// already shown there move up.
    /// </summary>
    public class S_Notifications : MonoBehaviour
    {
        #region Variables
        #region Singleton

        /// <summary>
        /// Set in Awake, so the last instance to wake is the one callers reach.
        /// </summary>
        public static S_Notifications instance;

        #endregion

        #region References

        public GameObject prefab_SimpleNotification;
        public GameObject prefab_SkillLevelUPNotification;
        public RectTransform simpleNotificationContainer;
        public RectTransform skillLevelUPNotificationContainer;
        #endregion

        #region Settings
        public float simpleNotificationDuration = 3f;
        public float skillLevelUPNotificationDuration = 3f;
        #endregion

        #region Events
        public delegate void NewNotification();
        public static event NewNotification OnNewNotification;
        public static event NewNotification OnNewLevelUpNotification;
        #endregion
        #endregion
        #region Build-In Methods


        private void Awake()
        {
            instance = this;
        }


        private void Start()
        {
            // Removes whatever children the containers start with, so stacking begins from an
            // empty list.
            BRIDAVAN_Utils.DestroyAllMyChilds(simpleNotificationContainer.gameObject);
            BRIDAVAN_Utils.DestroyAllMyChilds(skillLevelUPNotificationContainer.gameObject);
        }
        private void Update()
        {
            if (Keyboard.current.tKey.wasPressedThisFrame)
            {
                ShowSimpleNotification("Text " + Random.Range(0, 10).ToString());
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The event fires before the new notification is made and subscribes, so only older
        /// notifications shift up.
        /// </summary>
        public void ShowSimpleNotification(string text)
        {
            if (OnNewNotification != null) OnNewNotification();

            // The prefab must carry S_Notifications_SingleNotification, or GetComponent returns
            // null and the calls below throw.
            S_Notifications_SingleNotification singleNotificationScript = Instantiate(prefab_SimpleNotification, simpleNotificationContainer).GetComponent<S_Notifications_SingleNotification>();
            singleNotificationScript.BeginNotification();
            singleNotificationScript.SetNotificationText(text);
            singleNotificationScript.SetDuration(simpleNotificationDuration);
            singleNotificationScript.StartNotification();
            //Neue Notification wurde empfangen.
        }
        /// <summary>
        /// Raises its own event, so only the level-up notifications in their container shift up.
        /// </summary>
        public void ShowLevelUpNotification(string levelUpText)
        {
            if (OnNewLevelUpNotification != null) OnNewLevelUpNotification();

            S_Notifications_SkillLevelUp singleNotificationScript = Instantiate(prefab_SkillLevelUPNotification, skillLevelUPNotificationContainer).GetComponent<S_Notifications_SkillLevelUp>();
            singleNotificationScript.BeginNotification();
            singleNotificationScript.SetNotificationText(levelUpText);
            singleNotificationScript.SetDuration(skillLevelUPNotificationDuration);
            singleNotificationScript.StartNotification();
            //Neue Notification wurde empfangen.
        }
        #endregion
    }
}
