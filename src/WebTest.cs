using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebTest : MonoBehaviour
{


    [Serializable]
    public class SQLField
    {
        public string _FieldName;
        public string _Value;
    }

    string _result = string.Empty;
    string _returnValue = string.Empty;


    public Dictionary<string, string> _Dic = new Dictionary<string, string>();
    public string m_strTableName = "test";
    public string m_strUserName = "id123213";

    /// <summary>
    /// Built from the host at field initialization; a serialized inspector value replaces it.
    /// </summary>
    public string m_strURL = "http://" + LoginManager.g_strPushHost + "/test_3.php";

    public List<SQLField> m_Fields = new List<SQLField>();

    private bool _bConnecting = false;
    WWW _wwwTmp;


    // Use this for initialization
    void Start()
    {
        // Drops any user_id field, since user_id is always sent from m_strUserName; if none
        // exists, Find returns null and nothing is removed.
        var _deviceID = m_Fields.Find((a) => { return a._FieldName.Equals("user_id"); });
        if (_deviceID != null)
            m_Fields.Remove(_deviceID);

        for (int i = 0; i < m_Fields.Count; i++)
        {
            // Seeds each text box with its field name.
            m_Fields[i]._Value = m_Fields[i]._FieldName;
        }
    }

    void OnGUI()
    {
        for (int i = 0; i < m_Fields.Count; i++)
        {
            // Rows are 30 pixels tall; Save sits just below the last row and Load 30 pixels below
            // that.
            m_Fields[i]._Value = GUI.TextField(new Rect(0, 30f * i, 200, 30), m_Fields[i]._Value);
        }

        if (GUI.Button(new Rect(0, 30f * m_Fields.Count, 200, 30), "Save"))
        {
            // Returning ends this OnGUI pass early, so the labels below are skipped for this
            // frame.
            if (_bConnecting)
                return;

            _returnValue = string.Empty;
            StartCoroutine(SaveData());
        }

        if (GUI.Button(new Rect(0, 30f + 30f * m_Fields.Count, 200, 30), "Load"))
        {
            if (_bConnecting)
                return;

            _returnValue = string.Empty;
            StartCoroutine(LoadData());
        }


        GUI.Label(new Rect(220, 0, 500, 40), _result);
        GUI.Label(new Rect(220, 60, 500, 500), _returnValue);
    }


    public IEnumerator SaveData()
    {
        if (!_bConnecting)
        {
            _bConnecting = true;

            // The dictionary holds one field_name at a time, so each field goes in its own
            // request; the last field is sent below.
            _Dic.Clear();
            _Dic.Add("action_name", "SAVE");
            _Dic.Add("table_name", m_strTableName);
            _Dic.Add("user_id", m_strUserName);

            // With fields A, B and C: i=0 fills A, i=1 posts A then fills B, i=2 posts B then
            // fills C, and the post after the loop sends C. With no fields, that final post goes
            // out without field_name.
            for (int i = 0; i < m_Fields.Count; i++)
            {
                if (i > 0)
                    yield return _wwwTmp = POST(m_strURL, _Dic);
                _Dic["field_name"] = m_Fields[i]._FieldName;
                _Dic["field_value"] = m_Fields[i]._Value;
            }
        }

        // If a request was already running on entry, this posts whatever _Dic holds and then
        // clears the flag.
        yield return _wwwTmp = POST(m_strURL, _Dic);

        _bConnecting = false;
        _wwwTmp = null;
    }

    public IEnumerator LoadData()
    {
        int _nCount = 0;

        // Fields are fetched one at a time; each request must finish before the next is built.
        while (_nCount < m_Fields.Count)
        {
            if (!_bConnecting)
            {
                _bConnecting = true;

                _Dic.Clear();
                _Dic.Add("action_name", "LOAD");
                _Dic.Add("table_name", m_strTableName);
                _Dic.Add("user_id", m_strUserName);
                // Add cannot collide with an existing key, because the dictionary was cleared just
                // above.
                _Dic.Add("field_name", m_Fields[_nCount]._FieldName);
                _Dic.Add("field_value", m_Fields[_nCount]._Value);
            }

            yield return _wwwTmp = POST(m_strURL, _Dic);

            // On error the field keeps its current value and the loop moves on.
            if (_wwwTmp.error == null)
            {
                _returnValue += m_Fields[_nCount]._FieldName + " -> " + _wwwTmp.text + "\n";
                m_Fields[_nCount]._Value = _wwwTmp.text;
            }

            _nCount++;
            _bConnecting = false;
            _wwwTmp = null;
        }
    }


    /// <summary>
    /// Returns the WWW right away so a caller can yield on it while WaitForRequest records the
    /// status.
    /// </summary>
    public WWW GET(string url)
    {		
		Debug.Log("Get...");

        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www));
        return www;
    }

    /// <summary>
    /// Each dictionary pair becomes one form field; giving WWW a form makes it send a POST.
    /// </summary>
    public WWW POST(string url, Dictionary<string, string> post)
    {
		Debug.Log("Post...");

        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }

        WWW www = new WWW(url, form);

        StartCoroutine(WaitForRequest(www));
        return www;
    }

    /// <summary>
    /// _result reflects whichever request finished most recently.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www)
    {
		Debug.Log("Wait for request...");

        yield return www;

        if (www.error == null)
        {
            _result = "WWW Ok\nResult : " + www.text;
			Debug.Log("WWW Ok!:" + _result);
        }
        else
        {
            _result = "WWW Error\nResult : " + www.error;
            Debug.Log("WWW Error: " + _result);
        }
    }
}
