// Stand-in for NotificationCenter, the event hub src/ posts through: each observer that still exists
// gets the notification by SendMessage, under the notification's name.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter {
	private static NotificationCenter defaultCenter;
	public static NotificationCenter DefaultCenter {
		get {
			if (defaultCenter == null) {
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}

	private readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public void AddObserver(Component observer, string name) {
		if (!observers.ContainsKey(name)) {
			observers[name] = new List<Component>();
		}
		observers[name].Add(observer);
	}

	public void PostNotification(Component sender, string name) {
		PostNotification(sender, name, null);
	}

	public void PostNotification(Component sender, string name, Hashtable data) {
		if (!observers.ContainsKey(name)) {
			return;
		}
		observers[name].RemoveAll(o => o == null);
		foreach (Component observer in observers[name].ToArray()) {
			if (observer) {
				observer.gameObject.SendMessage(name, new Notification(sender, name, data));
			}
		}
	}

	public class Notification {
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component sender, string name, Hashtable data) {
			this.sender = sender;
			this.name = name;
			this.data = data;
		}
	}
}
