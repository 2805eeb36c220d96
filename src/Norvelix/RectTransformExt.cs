using UnityEngine;

namespace Norvelix
{
    /// <summary>
    /// Shorthands for a RectTransform's anchored position, size and scale.
    /// </summary>
    public static class RectTransformExt
    {
        public static Vector2 Pos(this RectTransform rect)
        {
            return rect.anchoredPosition;
        }

        public static void SetPos(this RectTransform rect, Vector2 pos)
        {
            rect.anchoredPosition = pos;
        }

        public static float X(this RectTransform rect)
        {
            return rect.anchoredPosition.x;
        }

        public static float Y(this RectTransform rect)
        {
            return rect.anchoredPosition.y;
        }

        /// <summary>
        /// The rect's size, without localScale.
        /// </summary>
        public static float Width(this RectTransform rect)
        {
            return rect.rect.width;
        }

        public static float Height(this RectTransform rect)
        {
            return rect.rect.height;
        }

        /// <summary>
        /// Gives the rect this width with its current anchors: the parent's share stays, so
        /// sizeDelta takes the rest.
        /// </summary>
        public static void SetWidth(this RectTransform rect, float width)
        {
            rect.sizeDelta = new Vector2(width - rect.rect.width + rect.sizeDelta.x, rect.sizeDelta.y);
        }

        public static void SetHeight(this RectTransform rect, float height)
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, height - rect.rect.height + rect.sizeDelta.y);
        }

        public static void SetScale(this RectTransform rect, Vector2 scale)
        {
            rect.localScale = new Vector3(scale.x, scale.y, 1);
        }
    }
}
