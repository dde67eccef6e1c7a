using UnityEngine;

// Notifications: timing names it; the reminders themselves go through toast and breaklauncher.
public class notifications : MonoBehaviour
{
}
