/*
 * Holds the Coherent UI license key as one internal constant string.
 */
using System;
using RenderTag = System.Int32;
using UnityEngine;

namespace Coherent.UI
{
    internal static class License
    {
        public const string COHERENT_KEY = "YOUR_COHERENT_UI_LICENSE_KEY";
    }
}
