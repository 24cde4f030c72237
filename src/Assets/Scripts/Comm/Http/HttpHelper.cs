/*
 * GET starts a request on one HttpClient shared by every HttpHelper and queues it with its
 * callback; Update then checks the queue each frame, drops each finished request and hands its
 * callback the body, or null after logging a failure or a cancel, so callbacks run inside Update.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

// HTTP requests on this machine's HTTP client; the answer is handed to the callback on the frame loop
// (null when the request failed).
public class HttpHelper : MonoBehaviour
{
    private class Request
    {
        public Task<string> m_task;
        public Action<string> m_callback;
    }

    private static HttpHelper ms_instance;
    private static HttpClient ms_client = new HttpClient();

    private List<Request> m_requests = new List<Request>();

    public static HttpHelper Instance
    {
        get { return ms_instance; }
    }

    void Awake()
    {
        ms_instance = this;
    }

    public void GET(string url, Action<string> callback)
    {
        Request r = new Request();
        r.m_task = ms_client.GetStringAsync(url);
        r.m_callback = callback;
        m_requests.Add(r);
    }

    void Update()
    {
        // Walks a copy, since the loop removes finished requests and a callback may call GET, and
        // either would change the list being enumerated.
        foreach (Request r in m_requests.ToArray())
        {
            if (!r.m_task.IsCompleted)
            {
                continue;
            }
            m_requests.Remove(r);
            string result = null;
            if (r.m_task.Status == TaskStatus.RanToCompletion)
            {
                result = r.m_task.Result;
            }
            else
            {
                Debug.LogWarning("http request failed: " + (r.m_task.Exception != null ? r.m_task.Exception.GetBaseException().Message : "canceled"));
            }
            r.m_callback(result);
        }
    }
}
