/*
 * Replaces a tree item's icon as an undoable step. The new file is decoded at the item's size and
 * keyed by the Base64 SHA-256 hash of its bytes, so identical files share one brush in the
 * project's DynamicResources. The public method builds two KeyIcon argument sets and hands them to
 * the undo manager. The private handler serves both directions: it moves the item's reference from
 * the last key to the new key and updates TreeIcon.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration {
  public static class ChangeableTreeViewItemExtensions {
    #region nested types

    /// <summary>
    /// Carries one direction of an icon change: the key and image to install, and LastKey, the key
    /// whose reference is dropped first.
    /// </summary>
    private class KeyIcon : System.EventArgs {
      public KeyIcon(string key, BitmapImage icon, string lastKey) {
        Key = key;
        Icon = icon;
        LastKey = lastKey;
      }

      public BitmapImage Icon { get; private set; }
      public string Key { get; private set; }
      public string LastKey { get; private set; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Changes the tree item image.
    /// </summary>
    /// <param name="item">Item to change image of.</param>
    /// <param name="filename">Filename of new image.</param>
    public static void ChangeTreeIcon(this IChangeableTreeViewItem item, string filename) {
      // decode with given height and width
      BitmapImage newIcon = ImageTools.DecodeImage(new Uri(filename), null, item.ImageHeight, item.ImageWidth);
      byte[] content = File.ReadAllBytes(filename);
      using(var sha = SHA256.Create()) {
        string newKey = Convert.ToBase64String(sha.ComputeHash(content));
        ImageBrush imageBrush = Project.CurrentProject.DynamicResources.FindResource(item.TreeIcon);
        BitmapImage oldImage = imageBrush == null ? null : (BitmapImage)imageBrush.ImageSource;
        // Both directions use the same handler. The first argument set restores the old key and
        // image and releases the hashed key; the second installs the hashed key and releases the
        // old one.
        UndoManager.Current.AddItem(ChangeTreeIcon, ChangeTreeIcon, item, item,
          new KeyIcon(item.TreeIcon, oldImage, newKey),
          new KeyIcon(newKey, newIcon, item.TreeIcon), true
          );
      }
    }
    private static void ChangeTreeIcon(object o, System.EventArgs eventArgs) {
      ITreeViewItem item = o as ITreeViewItem;
      KeyIcon keyIcon = eventArgs as KeyIcon;
      if(item != null && keyIcon != null) {
        DynamicResources res = Project.CurrentProject.DynamicResources;
        res.RemoveImage(keyIcon.LastKey, item);
        res.AddImage(keyIcon.Key, keyIcon.Icon, item);
        item.TreeIcon = keyIcon.Key;
      }
    }

    #endregion
  }
}
