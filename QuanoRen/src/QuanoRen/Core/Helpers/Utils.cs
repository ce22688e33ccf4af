using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using IntPtr     = System.IntPtr;
using Marshal    = System.Runtime.InteropServices.Marshal;
using DllImport  = System.Runtime.InteropServices.DllImportAttribute;
using CharSet    = System.Runtime.InteropServices.CharSet;
using StringBuilder = System.Text.StringBuilder;
using Object = System.Object;

namespace QuanoRen.Core.Helpers
{
    /// <summary>
    /// Marker attribute with no data of its own.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    { }

    public class BeginReadOnlyGroupAttribute : PropertyAttribute
    { }

    public class EndReadOnlyGroupAttribute : PropertyAttribute
    { }

    public class JigLabelUtils
    {
        /// <summary>
        /// Builds a display label. Names starting with "__" are cleaned from the object name
        /// itself. Any other name is replaced by a label built from modelName. A null objectName
        /// throws.
        /// </summary>
        public static string SanitizeLabelName(string objectName, string modelName)
        {
            if (!objectName.StartsWith("__", StringComparison.Ordinal))
            {
                // Multi-word model names keep the first word as is and pass each later word
                // through LowerCaseFirstLetter. Every word gets a trailing space, which the final
                // Trim removes. An empty modelName gives an empty label.
                string[] substring = modelName.Split(' ', StringSplitOptions.None);

                if (substring.Length > 1)
                {
                    objectName = "";
                    for (int i = 0; i < substring.Length; i++)
                    {
                        if (i != 0)
                        {
                            substring[i] = substring[i].LowerCaseFirstLetter();
                        }
                        objectName += substring[i] + " ";
                    }
                }
                else
                {
                    objectName = modelName;
                }
            }
            else
            {
                objectName = objectName.Substring(2);

                // CASES_Socket__33352927_1_214_ -> CASES_Socket
                int index = objectName.LastIndexOf('_');
                // index > 1 keeps at least two characters before any cut.
                if (index > 1)
                {
                    objectName = objectName.Substring(0, index);
                }

                // CASES_All_no_line_art__6806334_BK001 -> CASES_All_no_line_art
                index = objectName.LastIndexOf('_');
                // This second cut happens only when a digit follows the last underscore, so word
                // endings such as "_art" survive.
                if (index > 1 && objectName.Length > index + 1 && Char.IsNumber(objectName[index + 1]))
                {
                    objectName = objectName.Substring(0, index);
                }

                // CASES_Cushion.0003 -> CASES_Cushion
                index = objectName.LastIndexOf('.');
                // A dot suffix is stripped only when at least three characters follow the dot. For
                // example, "CASES_Cushion.0003" becomes "CASES_Cushion", and then "CASES Cushion"
                // after the final replace.
                if (index > 1 && objectName.Length > index + 3)
                {
                    objectName = objectName.Substring(0, index);
                }

                if (objectName.Contains("--"))
                {
                    int countIndex = objectName.IndexOf("--", StringComparison.Ordinal);
                    // Every "--" becomes a space, but only when the first one is followed by a
                    // digit and a second "--" appears later. A single "--" is kept.
                    if (objectName.Length > (countIndex + 2) && Char.IsNumber(objectName[(countIndex + 2)]))
                    {
                        if (objectName.LastIndexOf("--", StringComparison.Ordinal) != countIndex)
                        {
                            objectName = objectName.Replace("--", " ");
                        }
                    }
                }
            }

            // Runs on both branches, so underscores and edge spaces never reach the label.
            objectName = objectName.Replace('_', ' ');
            objectName = objectName.Trim(' ');

            return objectName;
        }
    }
}

namespace QuanoRen.Core.Helpers.Utilities
{
    /// <summary>
    /// A dictionary Unity can serialize: its values are copied into _items before saving and the
    /// pairs are rebuilt from that list after loading.
    /// </summary>
    [System.Serializable]
    public class LookupList<TKey, TItem> : Dictionary<TKey, TItem>, ISerializationCallbackReceiver where TItem : IHasKey<TKey>
    {
        public new void Clear()
        {
            base.Clear();
            _items.Clear();
        }

        /// <summary>
        /// Keys come from each item's own GetKey, not the key it was stored under. Null items and
        /// null keys are dropped, and a later item with a duplicate key replaces the earlier one.
        /// </summary>
        public void OnAfterDeserialize()
        {
            base.Clear();
            foreach (var item in _items)
            {
                if (item != null)
                {
                    var key = item.GetKey();
                    if (key != null)
                    {
                        this[key] = item;
                    }
                }
            }
            // The list only holds data around serialization and is emptied once the pairs exist.
            _items.Clear();
        }

        /// <summary>
        /// Items reporting IsEffectivelyDefault are not written, so they are missing from the
        /// dictionary after the next load.
        /// </summary>
        public void OnBeforeSerialize()
        {
            _items.Clear();
            foreach (var pair in this)
            {
                // if the item is part of an object reference with no value,
                // we skip serialization of the default state
                var effectivelyDefault = pair.Value as IEffectivelyDefault;
                if (effectivelyDefault != null && effectivelyDefault.IsEffectivelyDefault)
                {
                    continue;
                }

                _items.Add(pair.Value);
            }
        }

        /// <summary>
        /// Unity serializes this list, not the dictionary itself.
        /// </summary>
        [SerializeField] List<TItem> _items = new List<TItem>();
    }

    /// <summary>
    /// Fixes an issue where macOS system language regional formatting is not matched by Unity
    /// </summary>
    /// <remarks>
    /// We need to reset the Main Thread CultureInfo on MacOS because Unity always uses CultureInfo.InvariantCulture
    /// The InvariantCulture does not match the macOS region's preferred time formatting
    /// This is a Mono/.NET shortcoming documented here: https://stackoverflow.com/questions/17390617/net-cultures-not-behaving-like-windows#answer-17396360
    /// </remarks>
    public static class MacOSNumberFormat
    {
        const string CORE_FOUNDATION = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
        const string LIB_SYSTEM = "/usr/lib/libSystem.B.dylib";
        const uint UTF8_ENCODING = 0x08000100; // kCFStringEncodingUTF8 - /System/Library/Frameworks/CoreFoundation.framework/Versions/A/Headers/CFString.h:98
        const int RTLD_LAZY = 1; // /usr/include/sys/dlfcn.h:92

        // https://developer.apple.com/documentation/corefoundation/1542697-cflocalecopycurrent?language=objc
        [DllImport(CORE_FOUNDATION, EntryPoint = "CFLocaleCopyCurrent")]
        static extern nint CFLocaleCopyCurrent();

        // https://developer.apple.com/documentation/corefoundation/1542675-cflocalegetvalue?language=objc
        [DllImport(CORE_FOUNDATION, EntryPoint = "CFLocaleGetValue")]
        static extern nint CFLocaleGetValue(nint locale, nint key);

        // https://developer.apple.com/documentation/corefoundation/1535216-cfstringgetcstring?language=objc
        [DllImport(CORE_FOUNDATION, EntryPoint = "CFStringGetCString")]
        static extern byte CFStringGetCString(nint value, StringBuilder buffer, long capacity, uint encoding);

        // https://developer.apple.com/documentation/corefoundation/1521153-cfrelease?language=objc
        [DllImport(CORE_FOUNDATION, EntryPoint = "CFRelease")]
        static extern void CFRelease(nint value);
        
        // https://developer.apple.com/library/archive/documentation/System/Conceptual/ManPages_iPhoneOS/man3/dlopen.3.html
        [DllImport(LIB_SYSTEM, EntryPoint = "dlopen", CharSet = CharSet.Ansi)]
        static extern nint dlopen(string path, int mode);

        // https://developer.apple.com/library/archive/documentation/System/Conceptual/ManPages_iPhoneOS/man3/dlsym.3.html
        [DllImport(LIB_SYSTEM, EntryPoint = "dlsym", CharSet = CharSet.Ansi)]
        static extern nint dlsym(nint library, string symbol);

        // https://developer.apple.com/library/archive/documentation/System/Conceptual/ManPages_iPhoneOS/man3/dlclose.3.html
        [DllImport(LIB_SYSTEM, EntryPoint = "dlclose")]
        static extern int dlclose(nint library);
    
        /// <summary>
        /// Runs before the first scene loads, on macOS only, where the libraries above exist.
        /// Unsubscribing first keeps a single handler if this runs again in the same domain.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Initialize() {
            if(UnityEngine.Application.platform != RuntimePlatform.OSXPlayer && UnityEngine.Application.platform != RuntimePlatform.OSXEditor) {
                return;
            }

            Apply();
            UnityEngine.Application.focusChanged -= OnFocusChanged;
            UnityEngine.Application.focusChanged += OnFocusChanged;
        }

        /// <summary>
        /// Reapplying when focus returns picks up region changes made while the app was in the
        /// background.
        /// </summary>
        static void OnFocusChanged(bool focused) {
            if(focused) Apply();
        }

        /// <summary>
        /// The culture is left untouched when the separators cannot be read. It is cloned because
        /// the current culture may be read-only.
        /// </summary>
        public static void Apply() {
            var format = ReadNumberFormat();

            if(format == null) {
                return;
            }

            var regionalCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            
            regionalCulture.NumberFormat = format;

            // Sets the default for threads that have not set their own culture, then the calling
            // thread.
            CultureInfo.DefaultThreadCurrentCulture = regionalCulture;
            CultureInfo.CurrentCulture = regionalCulture;
        }

        /// <summary>
        /// Reads decimal and grouping separators from the macOS preferred locale
        /// </summary>
        public static NumberFormatInfo ReadNumberFormat() {
            // CFLocaleCopyCurrent follows the Copy rule, so the finally block releases it on every
            // path after this check.
            var locale = CFLocaleCopyCurrent();

            if(locale == IntPtr.Zero) {
                return null;
            }

            // The locale key constants are found by symbol name through dlopen; dlclose balances
            // it in the finally block.
            var coreFoundation = dlopen(CORE_FOUNDATION, RTLD_LAZY);

            try {
                if(coreFoundation == IntPtr.Zero) {
                    return null;
                }

                var decimalSeparator = ReadSeparator(locale, coreFoundation, "kCFLocaleDecimalSeparator");
                var groupSeparator = ReadSeparator(locale, coreFoundation, "kCFLocaleGroupingSeparator");

                // An empty grouping separator is accepted. Only a missing one, or a missing or
                // empty decimal separator, is rejected.
                if(string.IsNullOrEmpty(decimalSeparator) || groupSeparator == null) {
                    return null;
                }

                // Only the two separators change; every other number setting comes from the
                // current culture.
                var numberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

                numberFormat.NumberDecimalSeparator = decimalSeparator;
                numberFormat.NumberGroupSeparator = groupSeparator;

                return numberFormat;
            }
            finally {
                if(coreFoundation != IntPtr.Zero) {
                    dlclose(coreFoundation);
                }

                CFRelease(locale);
            }
        }

        /// <summary>
        /// Returns null if the symbol, the value or the string conversion fails.
        /// </summary>
        static string ReadSeparator(nint locale, nint library, string symbol) {
            // CoreFoundation exports locale keys as CFStringRef globals, so dlsym gives pointer-to-pointer
            var keyPointer = dlsym(library, symbol);

            if(keyPointer == IntPtr.Zero) {
                return null;
            }

            var key = Marshal.ReadIntPtr(keyPointer);
            // Follows the Get rule: the locale owns the result, so it is not released here.
            var value = CFLocaleGetValue(locale, key);

            if(value == IntPtr.Zero) {
                return null;
            }

            var buffer = new StringBuilder(64);

            // Fails, giving null, when the UTF-8 text plus its terminator does not fit in 64
            // bytes.
            if(CFStringGetCString(value, buffer, buffer.Capacity, UTF8_ENCODING) == 0) {
                return null;
            }

            return buffer.ToString();
        }
    }
}
