/*
 * Manages a stack of popup dialogs and a string-keyed event bus used across the UI. Dialogs are
 * built from prefabs looked up by name and pushed on a stack that also sets their NGUI panel
 * depths. They are closed top-first by popDialog, popAllDialogs or the back-button handler.
 * broadcastEvent sends an event to every open dialog and then to the listeners registered for that
 * name, queuing add and remove calls made while listeners run. Other classes reach the manager
 * through the static instance that Awake sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogMgr : MonoBehaviour {

    /// <summary>
    /// Parent transform for every dialog that pushDialog instantiates.
    /// </summary>
    public Transform DLG_ROOT;

    public GameObject DLG_BAG;
    public GameObject DLG_GEARS_SELECTION;
    public GameObject DLG_GEAR_DETAIL;
    public GameObject DLG_GEAR_WASH;
    public GameObject DLG_GEAR_FUSE;
    public GameObject DLG_SPECIAL_OP;
    public GameObject DLG_GEM_INLAY;
    public GameObject DLG_GEM_FILTER;
    public GameObject DLG_GEAR_DRILL;
    public GameObject DLG_GEM_COMPOSITE;
    public GameObject DLG_GEM_COMPOSITE_LIST;
    public GameObject DLG_GEAR_ENCHANT;
    public GameObject DLG_MAIL;
    public GameObject DLG_FLAG_SEL;
    public ToolTip   TOOL_TIP;

    /// <summary>
    /// Maps the names pushDialog accepts to the prefab fields above; it is filled once in Awake.
    /// </summary>
    private IDictionary<string, GameObject> m_dlgMappings;

    /// <summary>
    /// Only the tooltip is closed; open dialogs and registered listeners stay as they are.
    /// </summary>
    public void clear()
    {
        closeToolTip();
    }

    /// <summary>
    /// One listener may be registered under several names, so each call passes the name that fired.
    /// </summary>
    public interface EventListener {
        void handleEvent(string eventName, object param);
    }
    
    /// <summary>
    /// Duplicates are not checked, so a listener registered twice runs twice per broadcast. During
    /// a broadcast the request is queued instead of changing the list being iterated.
    /// </summary>
    public void addListener(string eventName, DialogMgr.EventListener listener)
    {
        if (m_eventListenersLocked) {
            var pair = new EventListenerPair();
            pair.EventName = eventName;
            pair.Listener  = listener;
            m_listenerAddPendingList.Add(pair);
        } else {
            if (!m_eventListeners.ContainsKey(eventName)) {
                m_eventListeners.Add(eventName, new List<DialogMgr.EventListener>());
            }
            m_eventListeners[eventName].Add(listener);
        }
    }

    /// <summary>
    /// Removes only the first matching entry, and an emptied list stays in the dictionary under its
    /// name.
    /// </summary>
    public void removeListener(string eventName, DialogMgr.EventListener listener)
    {
        if (m_eventListenersLocked) {
            var pair = new EventListenerPair();
            pair.EventName = eventName;
            pair.Listener  = listener;
            m_listenerRemovePendingList.Add(pair);
        } else {
            if (!m_eventListeners.ContainsKey(eventName)) {
                return;
            }
            for (int i = 0; i < m_eventListeners[eventName].Count; ++i) {
                if (m_eventListeners[eventName][i] == listener) {
                    m_eventListeners[eventName].RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Drops every listener for the name in one step.
    /// </summary>
    public void removeEvent(string eventName) {
        if (m_eventListenersLocked) {
            m_eventRemovePendingList.Add(eventName);
        } else {
            if (!m_eventListeners.ContainsKey(eventName)) {
                return;
            }
            m_eventListeners.Remove(eventName);
        }
    }

    public void openToolTip(string tip, Vector3 pos)
    {
        TOOL_TIP.show(tip, pos);
    }

    public void closeToolTip()
    {
        TOOL_TIP.close();
    }

    /// <summary>
    /// Closes at most one thing per call, in a fixed priority: alert, then confirm, then the top
    /// pushed dialog, then the resident HUD panels in the order below. Example: a confirm dialog
    /// over two pushed dialogs takes three calls to clear. false means nothing was open.
    /// </summary>
    public bool closeAnyDialogWhenClickBackButton()
    {
        if (ResidentPrefabs.getInstance().HUD_ALERT_DIALOG.activeSelf) {
            ResidentPrefabs.getInstance().HUD_ALERT_DIALOG.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.activeSelf) {
            ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.SetActive(false);
            return true;
        }
        else if (m_dialogs.Count > 0) {
            popDialog();
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN.activeSelf) {
            ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_ABOUT_GAME.activeSelf) {
            ResidentPrefabs.getInstance().HUD_ABOUT_GAME.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.activeSelf) {
            ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_PERSONAL_INFO.activeSelf) {
            ResidentPrefabs.getInstance().HUD_PERSONAL_INFO.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_PAUSE_MENU.activeSelf) {
            ResidentPrefabs.getInstance().HUD_PAUSE_MENU.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_MAIL.activeSelf) {
            ResidentPrefabs.getInstance().HUD_MAIL.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_PAYMENT.activeSelf) {
            ResidentPrefabs.getInstance().HUD_PAYMENT.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_DIAMOND2COIN.activeSelf) {
            ResidentPrefabs.getInstance().HUD_DIAMOND2COIN.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_ENERGY_PURCHASE.activeSelf) {
            ResidentPrefabs.getInstance().HUD_ENERGY_PURCHASE.SetActive(false);
            return true;
        }
        else if (ResidentPrefabs.getInstance().HUD_FRIEND_SEARCH_ROOT.activeSelf) {
            ResidentPrefabs.getInstance().HUD_FRIEND_SEARCH_ROOT.SetActive(false);
            return true;
        }
        return false;
    }

    public PopupDialog pushDialog(string name, int param = 0, object param2 = null)
    {
        // An unknown name throws from the dictionary indexer, while a name whose prefab field is
        // unassigned passes the lookup and returns null below.
        GameObject prefab = m_dlgMappings[name];
        if (!prefab) {
            return null;
        }
        GameObject obj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.parent = DLG_ROOT;

        PopupDialog dlg = obj.GetComponent<PopupDialog>();
        // onOpen runs before the push, so during it the new dialog is not yet on the stack and
        // Count still reflects the old depth.
        dlg.onOpen(param, param2);
        m_dialogs.Push(dlg);

        // Each dialog gets its own band of ten depths above the one beneath it. Example: the
        // second dialog gives its panels 10, 11, 12 and so on, and any panel past the tenth shares
        // depth 19.
        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>();
        int panel_depth = 10;
        for (int i = 0; i < panels.Length; ++i) {
            panels[i].depth = (m_dialogs.Count - 1) * panel_depth + Mathf.Min(panel_depth - 1, i);
        }

        return dlg;
    }

    public void popDialog()
    {
        // On an empty stack the call does nothing.
        if (m_dialogs.Count > 0) {
            PopupDialog dlg = m_dialogs.Pop();
            dlg.onClose();
            Object.Destroy(dlg.gameObject);
        }
    }


    /// <summary>
    /// Closes from the top down, running each dialog's onClose before destroying it.
    /// </summary>
    public void popAllDialogs()
    {
        while (m_dialogs.Count > 0) {
            PopupDialog dlg = m_dialogs.Pop();
            dlg.onClose();
            Object.Destroy(dlg.gameObject);
        }
    }

    public void broadcastEvent(string eventName, object param = null)
    {
        // Stack enumeration runs from the newest dialog down, and open dialogs get every event
        // whether or not they registered for it.
        foreach (PopupDialog dlg in m_dialogs) {
            dlg.handleEvent(eventName, param);
        }
        // Locks the lists so add/remove calls made from inside handleEvent are deferred until
        // iteration ends; a broadcast made from inside another leaves them to the outer one.
        bool outerLocked = m_eventListenersLocked;
        m_eventListenersLocked = true;
        if (m_eventListeners.ContainsKey(eventName)) {
            foreach (DialogMgr.EventListener listener in m_eventListeners[eventName]) {
                listener.handleEvent(eventName, param);
            }
        }
        m_eventListenersLocked = outerLocked;
        if (outerLocked) {
            return;
        }

        // Handle listener add/remove
        for (int i = 0; i < m_listenerAddPendingList.Count; ++i) {
            addListener(m_listenerAddPendingList[i].EventName, m_listenerAddPendingList[i].Listener);
        }
        // Adds are applied before removes, so a listener that was both added and removed during
        // the broadcast ends up removed, whatever order the calls came in.
        for (int i = 0; i < m_listenerRemovePendingList.Count; ++i) {
            removeListener(m_listenerRemovePendingList[i].EventName, m_listenerRemovePendingList[i].Listener);
        }

        // Handle event remove
        for (int i = 0; i < m_eventRemovePendingList.Count; ++i) {
            // Event removals run last, so they also discard listeners just added under that name.
            removeEvent(m_eventRemovePendingList[i]);
        }

        // The lock is already off while the queues are applied, so those calls went straight to
        // m_eventListeners; the queues are emptied only afterwards.
        m_listenerAddPendingList.Clear();
        m_listenerRemovePendingList.Clear();
        m_eventRemovePendingList.Clear();
    }

    void Awake()
    {
        // The last DialogMgr to wake becomes the instance, and getInstance returns null before any
        // has woken.
        s_singleton = this;
        m_dlgMappings = new Dictionary<string, GameObject>();
        // Dictionary.Add throws on a repeated key, so each name may appear only once.
        m_dlgMappings.Add("Bag", DLG_BAG);
        m_dlgMappings.Add("GearsSelection", DLG_GEARS_SELECTION);
        m_dlgMappings.Add("GearDetail", DLG_GEAR_DETAIL);
        m_dlgMappings.Add("GearWash", DLG_GEAR_WASH);
        m_dlgMappings.Add("GearFuse", DLG_GEAR_FUSE);
        m_dlgMappings.Add("SpecialOP", DLG_SPECIAL_OP);
        m_dlgMappings.Add("GemInlay", DLG_GEM_INLAY);
        m_dlgMappings.Add("GemFilter", DLG_GEM_FILTER);
        m_dlgMappings.Add("GearDrill", DLG_GEAR_DRILL);
        m_dlgMappings.Add("GemComposite", DLG_GEM_COMPOSITE);
        m_dlgMappings.Add("GemCompositeList", DLG_GEM_COMPOSITE_LIST);
        m_dlgMappings.Add("GearEnchant", DLG_GEAR_ENCHANT);
        m_dlgMappings.Add("Mail", DLG_MAIL);
        m_dlgMappings.Add("Flag", DLG_FLAG_SEL);
    }

    //===================================================
    //
    // Singleton
    //
    //===================================================
    public static DialogMgr getInstance()
    {
        return s_singleton;
    }

    /// <summary>
    /// One queued add or remove request, stored until the outermost broadcast finishes.
    /// </summary>
    private class EventListenerPair {
        public string             EventName { get; set; }
        public DialogMgr.EventListener Listener  { get; set; }
    }
    
    /// <summary>
    /// True only while broadcastEvent is iterating a listener list.
    /// </summary>
    private bool                                    m_eventListenersLocked = false;
    private List<EventListenerPair>                 m_listenerAddPendingList = new List<EventListenerPair>();
    private List<EventListenerPair>                 m_listenerRemovePendingList = new List<EventListenerPair>();
    private List<string>                            m_eventRemovePendingList = new List<string>();
    /// <summary>
    /// The top holds the newest dialog, and Count also picks the depth band in pushDialog.
    /// </summary>
    private Stack<PopupDialog>                      m_dialogs = new Stack<PopupDialog>();
    /// <summary>
    /// Listener lists keyed by event name; a name's entry is created on its first registration.
    /// </summary>
    private Dictionary<string, List<DialogMgr.EventListener> > m_eventListeners = new Dictionary<string, List<DialogMgr.EventListener>>();
    private static DialogMgr s_singleton = null;

    // Helper method ------------------
    private GameObject instantiatePrefabDialog(string name) {
        return Object.Instantiate(Resources.Load("Prefab/HUD/Common/AlertDialog", typeof(GameObject)),
                                  Vector3.zero, Quaternion.identity) as GameObject;
    }

}
