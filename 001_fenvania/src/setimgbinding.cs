/*
 * Binds an Image's Source to a path resolved against its DataContext, all inside the constructor,
 * so callers create an instance and discard it.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace fenvania
{
    /// <summary>
    /// Class id: setimgbinding.cs
    /// Class Desciption: Binding control image       
    /// </summary>
    class SetImgBinding
    {
        public SetImgBinding(string Path, Image image)
        {
            // Any exception is swallowed, leaving the image without the new binding.
            try
            {
                Binding binding;
                binding = new Binding();
                binding.Path = new System.Windows.PropertyPath(Path);

                image.SetBinding(Image.SourceProperty, binding);
            }
            catch
            {
            }
        }

    }
}
