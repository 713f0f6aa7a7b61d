/*
 * Asset holding a postcard's image, localization keys for its dialog title and message, sharing
 * text fields, its type and its id; the postcard dialog reads the image, title, message and type.
 */
using UnityEngine;

public class Postcard : ScriptableObject
{
  public static readonly string CatHotelLink = "http://www.game-publisher.example/de/tierspiele/cathotel/";

  [SerializeField]
  public Texture2D postcard;
  [SerializeField, TextArea(1, 2)]
  public string dialogTitle;
  [SerializeField, TextArea(1, 2)]
  public string dialogMessage;
  [SerializeField, TextArea(1, 2)]
  public string message;
  [SerializeField, TextArea(1, 2)]
  public string imageLink;
  [SerializeField, TextArea(1, 2)]
  public string imageCaption;
  [SerializeField, TextArea(1, 2)]
  public string linkName;
  [SerializeField]
  public PostcardType type;
  /// <summary>
  /// Starts as InvalidID until set in the asset.
  /// </summary>
  [SerializeField, Tooltip("See PostcardID enum if changing this value")]
  public PostcardID id = PostcardID.InvalidID;
}
