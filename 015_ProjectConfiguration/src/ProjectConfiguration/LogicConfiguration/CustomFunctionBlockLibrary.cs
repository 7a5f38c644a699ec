/*
 * Sets up a function block library item with its display name, element type and a tree icon the
 * user may change. It reports a fixed 110 by 110 image size for that icon, a current version of 1
 * and the function block library file filter.
 */
namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
   using MeldaRo.ProjectConfiguration.Interfaces;
   using MeldaRo.ProjectConfiguration.Resources;
   using MeldaRo.Tools;

   public sealed class CustomFunctionBlockLibrary : ItemFactoryLibrary, IChangeableTreeViewItem
   {
      public CustomFunctionBlockLibrary()
      {
         Name = Resource.ConfigurationFunctionBlockLibrary;
         ElementType = "FunctionBlockLibrary";
         TreeIcon = "FBlockUserColored";
         IsTreeIconChangeable = true;
      }

      #region IChangeableTreeViewItem Members

      /// <summary>
      /// The image size for the changeable tree icon is the same constant, 110, in both directions.
      /// </summary>
      public int ImageHeight
      {
         get { return 110; }
      }

      public int ImageWidth
      {
         get { return 110; }
      }

      #endregion

      protected override double CurrentVersion
      {
         get
         {
            return 1;
         }
      }

      protected override string FileFilter
      {
         get
         {
            return FileConstants.FileFilterFunctionBlockLibrary;
         }
      }
   }
}
