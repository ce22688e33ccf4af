// Stand-ins of small package types: AOT (MonoPInvokeCallback) and the camera-orbit asset bl_CameraOrbit.
using System;
using UnityEngine;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

/// <summary>The camera-orbit asset: here it only tells whether the camera moved since the last frame; Interact lets it orbit.</summary>
public class bl_CameraOrbit : MonoBehaviour
{
    public bool Interact = true;
    Vector3 _lastPosition;
    Quaternion _lastRotation;

    void Start() => LateUpdate();

    void LateUpdate()
    {
        _lastPosition = transform.position;
        _lastRotation = transform.rotation;
    }

    public bool CameraIsMoving() => !transform.position.Equals(_lastPosition) || !transform.rotation.Equals(_lastRotation);
}
