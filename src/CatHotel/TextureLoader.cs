/*
 * Assigns either HD or SD textures, loaded by path from Resources, to a configured list of
 * materials. On awake outside play mode it clears the textures; in play mode it picks HD from
 * screen width and graphics memory, always HD in the editor, assigns, and loads the "Main" scene
 * after one second when another scene is active. Context menu entries reset the textures or force
 * HD or SD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
  [ExecuteInEditMode]
  public class TextureLoader : MonoBehaviourSingleton<TextureLoader>
  {
    [SerializeField]
    private List<MaterialSettings> materialSettings;

    private bool useHD;

    protected override void OnAwake()
    {
      base.OnAwake();

      if (Application.isPlaying == false)
      {
        ResetTextures();
        return;
      }

      // Example: width 1280 with 512 MB graphics memory picks HD; width 1024 picks SD outside the
      // editor.
      useHD = (Screen.width >= 1280 && SystemInfo.graphicsMemorySize > 256) || Application.isEditor;

      AssignTexturesToMaterials();

      if (Application.loadedLevelName != "Main")
      {
        Coroutine.Create(LoadMainscene(), true);
      }
    }

    private IEnumerator LoadMainscene()
    {
      yield return new WaitForSeconds(1.0f);

      Application.LoadLevel("Main");
    }

    [ContextMenu("Reset")]
    private void ResetTextures()
    {
      AssignTexturesToMaterials(true);
    }

    [ContextMenu("Use HD")]
    private void SwapTexturesHD()
    {
      useHD = true;
      AssignTexturesToMaterials();
    }

    [ContextMenu("Use SD")]
    private void SwapTexturesSD()
    {
      useHD = false;
      AssignTexturesToMaterials();
    }

    private void AssignTexturesToMaterials(bool reset = false)
    {
      for (int i = 0; i < materialSettings.Count; i++)
      {
        LoadTextureIntoMaterial(materialSettings[i], reset);
      }

      // Unloads assets no longer referenced after the swap, such as textures of the other
      // resolution.
      Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true after a reset or a successful load. When loading fails the material keeps its
    /// previous texture and a warning is logged.
    /// </summary>
    private bool LoadTextureIntoMaterial(MaterialSettings matSettings, bool reset)
    {
      Material mat = matSettings.material;

      if (reset)
      {
        mat.mainTexture = null;
        return true;
      }

      string resourcesPath = useHD ? matSettings.hdTexture : matSettings.sdTexture;

      Texture2D tex = Resources.Load(resourcesPath) as Texture2D;
      if (tex != null)
      {
        mat.mainTexture = tex;
        return true;
      }

      Debug.LogWarning("could not load texture from resources!");
      return false;
    }
  }
}
