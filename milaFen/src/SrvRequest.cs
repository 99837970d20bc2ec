/*
 * Each public method builds a three-field form and returns the coroutine from send, which the
 * caller must run, for example with StartCoroutine. send posts the form to Url, waits for the
 * reply and wraps it in SrvResponse. It then calls onSuccess on Success, or onFailed with the
 * response text otherwise.
 */
using System;
using System.Collections;
using UnityEngine;

namespace milaFen
{
    /// <summary>
    /// Coroutines that post a form to the account server and call back with its answer.
    /// </summary>
    public static class SrvRequest
    {
        public static string Url = "http://127.0.0.1:27480/";

        public static IEnumerator Login(string user, string password, Action onSuccess, Action<string> onFailed)
        {
            // Login and Register drop the response and call onSuccess with no arguments.
            return send(form("login", user, password), response => onSuccess(), onFailed);
        }

        public static IEnumerator Register(string user, string password, Action onSuccess, Action<string> onFailed)
        {
            return send(form("register", user, password), response => onSuccess(), onFailed);
        }

        public static IEnumerator Items(Action<string> onSuccess, Action<string> onFailed)
        {
            // Items sends blank credentials and passes the answer's text on; UpdateManager passes
            // DataStore.Load as the receiver.
            return send(form("items", string.Empty, string.Empty), response => onSuccess(response.Text), onFailed);
        }

        private static WWWForm form(string action, string user, string password)
        {
            WWWForm f = new WWWForm();
            f.AddField("action", action);
            f.AddField("username", user);
            f.AddField("password", password);
            return f;
        }

        private static IEnumerator send(WWWForm f, Action<SrvResponse> onSuccess, Action<string> onFailed)
        {
            WWW www = new WWW(Url, f);
            // Yielding the WWW resumes this coroutine only once the request has finished.
            yield return www;

            // A connection error gives an empty answer, which SrvResponse reports as a lost connection.
            SrvResponse response = new SrvResponse(www.error == null ? www.text : string.Empty);
            if(response.Status == ResponseStatus.Success)
                onSuccess(response);
            else
                onFailed(response.Text);
        }
    }
}
