using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// The ELBEROTools contains some useful helper methods
/// </summary>
public static class ELBEROTools
{
    /// <summary>
    /// Destroys the object immediate.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="allowDestroyAssets">If true, allow destroy assets.</param>
    public static void DestroyImmediate(UnityEngine.Object obj, bool allowDestroyAssets = false)
    {
        if(obj != null)
        {
            // Edit mode has no frame loop for a deferred Destroy, so the object is destroyed
            // immediately. In play mode destruction waits for the end of the frame.
            if(Application.isEditor && !Application.isPlaying)
            {
                UnityEngine.Object.DestroyImmediate(obj, allowDestroyAssets);
            }
            else
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Gets the version of the iOS.
    /// </summary>
    /// <value>The iO version.</value>
    public static float iOSVersion
    {
        get
        {
            float versionFloat = -1;
            // Keeps only the major version: "iPhone OS 8.1" gives "8.1", then "8", then 8. If that
            // text is not a number, TryParse writes 0.
            string version = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
            int dotIndex = version.IndexOf('.');
            float.TryParse(dotIndex > 0 ? version.Substring(0, dotIndex) : version, out versionFloat);
            return versionFloat;
        }
    }

    /// <summary>
    /// Activate or deactivate a game object.
    /// </summary>
    /// <param name="go">Game object.</param>
    /// <param name="active">true to activate everything</param>
    public static void SetActive(GameObject go, bool active)
    {
        go.SetActive(active);
    }

    /// <summary>
    /// Returns the ui camera
    /// </summary>
    /// <returns>The ui camera.</returns>
    /// <param name="layer">Layer.</param>
    public static UICamera GetUICamera(string layer)
    {
        return UICamera.FindCameraForLayer(UnityEngine.LayerMask.NameToLayer(layer));
    }

    /// <summary>
    /// Gets a random enum value.
    /// </summary>
    /// <returns>The random enum value.</returns>
    /// <param name="enumMask">Enum mask.</param>
    /// <typeparam name="T">The enum type parameter.</typeparam>
    public static T GetRandomEnumValue<T>(T enumMask) where T : struct
    {
        // Generic constraints cannot require an enum, so this is checked at run time.
        if(!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        System.Array values = Enum.GetValues(typeof(T));
        int count = values.Length;
        List<T> validValues = new List<T>();
        for(int i = 0; i < count; i++)
        {
            // An enum value outside the int range makes Convert.ToInt32 throw.
            int value = Convert.ToInt32(values.GetValue(i));
            // A mask of -1 takes every value. Otherwise a value qualifies when all its bits are in
            // the mask: mask 5 takes defined values 1, 4 and 5. A value of 0 (no flag) is no pick.
            if(Convert.ToInt32(enumMask) == -1 ||
               (value != 0 && (Convert.ToInt32(enumMask) & value) == value))
            {
                validValues.Add((T)values.GetValue(i));
            }
        }

        if(validValues.Count > 0)
        {
            return validValues[UnityEngine.Random.Range(0, validValues.Count)];
        }
        // Returned only when no defined value fits the mask.
        return default(T);
    }

    /// <summary>
    /// Converts an enum to string.
    /// </summary>
    /// <returns>The to string.</returns>
    /// <param name="enumMask">Enum mask.</param>
    /// <typeparam name="T">The enum type parameter.</typeparam>
    public static string EnumToString<T>(T enumMask) where T : struct
    {
        if(!typeof(T).IsEnum)
        {
            throw new ArgumentException("T must be an enumerated type");
        }

        System.Array values = Enum.GetValues(typeof(T));
        int count = values.Length;
        StringBuilder builder = new StringBuilder();
        // Counts entries so that ", " goes only between names.
        int nrOfAddedItems = 0;
        for(int i = 0; i < count; i++)
        {
            int value = Convert.ToInt32(values.GetValue(i));
            if(Convert.ToInt32(enumMask) == -1 ||
               (Convert.ToInt32(enumMask) & value) == value)
            {
                if(nrOfAddedItems > 0)
                {
                    builder.Append(", ");
                }
                builder.Append((T)values.GetValue(i)).ToString();
                nrOfAddedItems++;
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Determines if an enum has the flag
    /// </summary>
    /// <returns>returns true if the flag is available</returns>
    /// <param name="enumMask">Enum mask.</param>
    /// <param name="value">Value.</param>
    /// <typeparam name="T">The enum type parameter.</typeparam>
    public static bool EnumHasFlag<T>(T enumMask, T value) where T : struct
    {
        if(!typeof(T).IsEnum)
        {
            throw new ArgumentException("Type must be an enumerated type");
        }
        int valueToCheck = Convert.ToInt32(value);
        // A value of 0 always reports true.
        return (Convert.ToInt32(enumMask) & valueToCheck) == valueToCheck;
    }
}
