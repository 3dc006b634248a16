/*
 * Detects a fresh screen tap. The result is true only when the first touch began this frame and is
 * not over a UI object of the current EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GakeNeko
{
    public class InputUtil
    {
        /// <summary>
        /// タッチスクリーン判定
        /// </summary>
        /// <returns>タッチスクリーン判定</returns>
        public static bool IsTouchScreen()
        {
            if (Input.touchCount == 0) return false;

            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) return false;

            if (Input.touchCount < 1) return false;

            if (Input.GetTouch(0).phase != TouchPhase.Began) return false;

            return true;
        }
    }
}
