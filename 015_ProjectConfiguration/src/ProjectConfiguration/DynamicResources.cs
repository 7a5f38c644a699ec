/*
 * Keeps one ImageBrush per string key for tree item icons, with weak references to the items using
 * it, so a brush disappears once no live item refers to it. AddImage and RemoveImage maintain the
 * reference lists and prune dead entries, and FindResource returns a brush by key. The
 * configuration members write brushes to XML as Base64 image data with the Ids of their items, or
 * rebuild them from XML through IdRegistry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration {
  public class DynamicResources {
    #region nested types

    private class Resource {
      public Resource() {
        References = new List<WeakReference>();
      }

      public ImageBrush Brush { get; set; }
      public List<WeakReference> References { get; set; }
    }

    #endregion

    private readonly Dictionary<string, Resource> myBrushes = new Dictionary<string, Resource>();

    #region methods

    /// <summary>
    /// Use this to store the used images. 
    /// </summary>
    /// <param name="key">a key that can be referenced via an xaml component: &lt;DynamicResource ResourceKey="..." &gt;</param>
    /// <param name="image">the image</param>
    /// <param name="reference">the treeViewItem using this image</param>
    public void AddImage(string key, System.Windows.Media.Imaging.BitmapImage image, ITreeViewItem reference) {
      // Pruning runs before the lookup, so a key whose items have all died is rebuilt with the new
      // image. When the key is still alive, the passed image is ignored and only the reference is
      // added.
      DeleteNotUsedElements();
      if(image != null) {
        Resource res;
        if(myBrushes.ContainsKey(key)) {
          res = myBrushes[key];
        }
        else {
          res = new Resource { Brush = new ImageBrush(image) { Stretch = Stretch.Uniform } };
          myBrushes.Add(key, res);
        }

        res.References.Add(new WeakReference(reference));
      }
    }

    public ImageBrush FindResource(string key) {
      return myBrushes.ContainsKey(key) ? myBrushes[key].Brush : null;
    }

    private void DeleteNotUsedElements() {
      // All returns true on an empty list, so a key whose last reference was removed is dropped
      // too. ToList copies the matches so the dictionary can be changed inside the loop.
      foreach(var pair in myBrushes.Where(res => res.Value.References.All(refer => !refer.IsAlive)).ToList()) {
        myBrushes.Remove(pair.Key);
      }
    }

    public void RemoveImage(string key, ITreeViewItem reference) {
      if(myBrushes.ContainsKey(key)) {
        var resource = myBrushes[key];
        // If the item is not listed, weakref is null and Remove changes nothing; the pruning
        // afterwards drops the key once no live reference remains.
        var weakref = resource.References.SingleOrDefault(refer => refer.Target == reference);
        resource.References.Remove(weakref);
      }

      DeleteNotUsedElements();
    }

    /// <summary>
    /// Unlike Configuration, this walks treeViewItem and all its descendants and groups them by
    /// TreeIcon, skipping icons with no stored brush, so only brushes used in that subtree are
    /// written.
    /// </summary>
    public XElement GetConfigurationFor(ITreeViewItem treeViewItem) {
      var dictonary = new Dictionary<string, List<ITreeViewItem>>();
      AddElementsToDictionary(dictonary, treeViewItem);
      var configElement = new XElement("DynamicResources");
      foreach(var resource in dictonary) {
        AddBrushToXElement(configElement, resource.Key, resource.Value);
      }

      return configElement;
    }


    private void AddElementsToDictionary(Dictionary<string, List<ITreeViewItem>> dictionary, ITreeViewItem treeViewItem) {
      string key = treeViewItem.TreeIcon;
      if(myBrushes.ContainsKey(key)) {
        if(dictionary.ContainsKey(key)) {
          dictionary[key].Add(treeViewItem);
        }
        else {
          dictionary.Add(key, new List<ITreeViewItem>() { treeViewItem });
        }
      }

      foreach(var child in treeViewItem.Children) {
        AddElementsToDictionary(dictionary, child);
      }
    }

    public XElement Configuration {
      get {
        DeleteNotUsedElements();
        var element = new XElement("DynamicResources");
        foreach(var resource in myBrushes) {
          AddBrushToXElement(element, resource.Key, resource.Value.References.Where(reference => reference.IsAlive).Select(reference => reference.Target).OfType<ITreeViewItem>());
        }
        return element;
      }
      set {
        // Each Resource element holds a Key attribute, a Base64 Image and References children
        // whose values are integer Ids. Ids not found in IdRegistry are skipped, an existing key
        // is overwritten, and keys absent from the XML stay as they were.
        foreach(var el in value.Elements("Resource")) {
          Resource res = new Resource();
          string brushKey = el.Attribute("Key").Value;
          byte[] imageBytes = Convert.FromBase64String(el.Element("Image").Value);
          res.Brush = new ImageBrush(ImageTools.ToImage(imageBytes)) { Stretch = Stretch.Uniform };
          foreach(var item in el.Elements("References").Elements()) {
            var referenced = IdRegistry.GetRegisteredItem(int.Parse(item.Value));
            if(referenced != null) {
              res.References.Add(new WeakReference(referenced));
            }
          }
          myBrushes[brushKey] = res;
        }
      }
    }

    #endregion

    private void AddBrushToXElement(XElement element, string brushKey, IEnumerable<ITreeViewItem> items) {
      // Expects brushKey to exist in myBrushes and its brush to hold a BitmapImage.
      byte[] imageBytes = ImageTools.GetBytes((System.Windows.Media.Imaging.BitmapImage)myBrushes[brushKey].Brush.ImageSource);
      var resourceElement = new XElement("Resource");
      resourceElement.Add(new XAttribute("Key", brushKey));
      resourceElement.Add(new XElement("Image", Convert.ToBase64String(imageBytes)));
      var referencesElement = new XElement("References");
      foreach(var item in items) {
        referencesElement.Add(new XElement("Id", item.Id));
      }
      resourceElement.Add(referencesElement);
      element.Add(resourceElement);
    }
  }
}
