/*
 * Renders queued objects one per frame with a dedicated camera: cache adds an object to the queue,
 * Update starts the coroutine when the queue is non-empty and none is running, and the coroutine
 * drains the queue in order. Objects queued while it runs are picked up by the same loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GPUCacher : MonoBehaviour
{
    public RenderTexture _renderTexture;
    public Camera _camera;

    private bool _isRoutineActive = false;
    private List<GameObject> _gameObjectQueue = new List<GameObject>();

    private static GPUCacher _instance;

    public static GPUCacher instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GPUCacher>();
            }
            return _instance;
        }
    }

    public static void cache(GameObject go)
    {
        instance._gameObjectQueue.Add(go);
    }

    IEnumerator cacheRoutine()
    {
        _isRoutineActive = true;
        while (_gameObjectQueue.Count > 0)
        {
            GameObject go = _gameObjectQueue[0];
            _gameObjectQueue.RemoveAt(0);
            // An object destroyed while it waited in the queue is skipped.
            if (go == null)
            {
                continue;
            }
            // The camera is placed 50 up, 50 along z and a random 0 to 100 along x from the
            // object, then aimed at it before rendering.
            _camera.transform.position = go.transform.position + new Vector3(Random.Range(0f, 100f), 50, 50);
            _camera.transform.LookAt(go.transform);

            _camera.Render();
            yield return new WaitForEndOfFrame();
        }
        _isRoutineActive = false;
    }

    void Update()
    {
        if (!_isRoutineActive && _gameObjectQueue.Count > 0)
        {
            StartCoroutine(cacheRoutine());
        }
    }
}
