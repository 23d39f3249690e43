/*
 * Collects request parameters in the order they are added and turns them into a Unity WWW request
 * to serverURL plus the script name. GetAllParams joins them into a URL-encoded string.
 * PackingField either encrypts that string into the single form field "a" or copies each pair into
 * the form. Send posts the form, or issues a plain GET when the form is empty, so PackingField
 * must run before Send for any parameter to be sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

public class Post
{
    private string m_phpName;
    private bool m_setCookie;

    private WWWForm m_form = new WWWForm();

    struct Param
    {
        public string Key;
        public string Value;

        public Param(string k, string v)
        {
            Key = k;
            Value = v;
        }
    }

    /// <summary>
    /// Kept apart from the form so the same pairs can be logged, encrypted or sent as a query
    /// string.
    /// </summary>
    private List<Param> m_param = new List<Param>();

    public Post(string phpName)
    {
        m_phpName = phpName;
    }

    public string GetPHPName()
    {
        return m_phpName;
    }

    public void AddField(string fieldName, bool value)
    {
        m_param.Add(new Param(fieldName, (value ? "1" : "0")));
    }
    public void AddField(string fieldName, int value)
    {
        m_param.Add(new Param(fieldName, value.ToString(CultureInfo.InvariantCulture)));
    }
    public void AddField(string fieldName, long value)
    {
        m_param.Add(new Param(fieldName, value.ToString(CultureInfo.InvariantCulture)));
    }
    public void AddField(string fieldName, float value)
    {
        // Invariant culture keeps the decimal point a dot, so 1.5 is sent as "1.5", not "1,5".
        m_param.Add(new Param(fieldName, value.ToString(CultureInfo.InvariantCulture)));
    }
    public void AddField(string fieldName, string value)
    {
        m_param.Add(new Param(fieldName, value));
    }

    public string GetAllParams()
    {
        string text = string.Empty;
        bool first = true;

        foreach (var param in m_param)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                text += "&";
            }

            // Only values are escaped: ("id","a b") then ("n",3) gives "id=a%20b&n=3".
            text += param.Key + "=" + System.Uri.EscapeDataString(param.Value);
        }

        return text;
    }

    public void PackingField(bool encrypt, bool showEncryptedParam)
    {
        if (encrypt)
        {
            string packField = GetAllParams();

            // Encrypt
            string encParam = Encrypt.AESEnc(packField);
            if (showEncryptedParam)
            {
                // Encrypt Param Log
                Debug.Log("a=" + encParam);
            }
            // The server then receives one field "a" holding the whole encrypted query string
            // instead of the separate keys.
            m_form.AddField("a", encParam);
        }
        else
        {
            foreach (var param in m_param)
            {
                m_form.AddField(param.Key, param.Value);
            }
        }
    }

    public WWW Send(string serverURL, bool zip)
    {
        if (m_form.data.Length == 0)
        {
            return new WWW(serverURL + m_phpName);
        }
        else
        {
            if (zip)
            {
                Dictionary<string, string> header = new Dictionary<string, string>();
                // With zip, the raw form bytes are posted with this header asking for a bzip2
                // response.
                header.Add("Accept-Encoding", "bzip2");

                return new WWW(serverURL + m_phpName, m_form.data, header);
            }
            else
            {
                return new WWW(serverURL + m_phpName, m_form);
            }
        }
    }

    public WWW SendGetMethod(string serverURL)
    {
        return new WWW(serverURL + "/" + GetPHPName() + "?" + GetAllParams());
    }

    public void SetCookie(string ps)
    {
        // Later calls are ignored, so "PS" is added once however often a cookie is set.
        if(m_setCookie == false)
        {
            AddField("PS", ps);
            m_setCookie = true;
        }
    }
}
