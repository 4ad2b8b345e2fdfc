/*
 * Keeps one persistent instance that, on start, clears earlier local notifications and schedules
 * two reminders with a fixed title and message. One fires a day from now and one a week from now,
 * so each launch pushes the reminders forward.
 */
using UnityEngine;

public class MyNotificationManager : MonoBehaviour
{

    public static MyNotificationManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    private void Start()
    {
        initializeNotifs();
    }

    #region video hint notification

    public void createVideoHintNotif(System.TimeSpan t)
    {
        
    }

    #endregion

    private void initializeNotifs()
    {
        // Clearing first stops repeated launches from piling up copies of the same reminders.
        LocalNotification.ClearNotifications();
        createNotifForDayAndWeek();
    }

    private void createNotifForDayAndWeek()
    {
        System.TimeSpan oneDay = new System.TimeSpan(1, 0, 0, 0);
        System.TimeSpan oneWeek = new System.TimeSpan(7, 0, 0, 0);

        foreach (System.TimeSpan span in new[] { oneDay, oneWeek })
            LocalNotification.SendNotification(span, "سرنخ", "پازلا منتظرن، بیا حلشون کن!", Color.black, true,
                false, true, "app_icon");
    }
}
