using UnityEngine;

namespace Race
{
    public static class XTool
    {
        /// <summary>
        /// The UI position, under the UI root, of a world point seen by the main camera.
        /// </summary>
        public static Vector3 getScreenPosFromWorld(UIRoot root, Camera uiCamera, Camera mainCamera, Transform target)
        {
            Vector3 screen = mainCamera.WorldToScreenPoint(target.position);
            float scale = (float)root.manualHeight / Screen.height;
            return new Vector3((screen.x - Screen.width / 2f) * scale, (screen.y - Screen.height / 2f) * scale, 0f);
        }
    }
}
