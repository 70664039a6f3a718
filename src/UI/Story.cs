/*
 * A story's name and thumbnail; [Serializable] lets Unity save it in component fields.
 */
using System;
using UnityEngine;

namespace CYVANO.UI
{
    [Serializable]
    public class Story
    {
        public string name;
        public Sprite thumbImage;
    }
}
