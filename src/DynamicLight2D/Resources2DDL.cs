/*
 * Loads a texture from an embedded assembly resource whose name is a fixed prefix plus the id,
 * copying the stream into memory in 1024-byte chunks and letting Unity decode the bytes.
 */
using System.IO;
using System.Reflection;
using UnityEngine;

namespace DynamicLight2D
{
    public class Resources2DDL
    {
        private static Stream getStream(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }

        public static Texture2D getTexture2D(int id)
        {
            using Stream textureStream = getStream("LensFlareEffect" + id);
            byte[] buffer = null;
            using (var memoryStream = new MemoryStream())
            {
                var bytesRead = 0;
                // Only bytesRead bytes of each chunk are written, so a short final read adds no
                // junk; a zero read ends the loop.
                do
                {
                    var chunk = new byte[1024];
                    bytesRead = textureStream.Read(chunk, 0, chunk.Length);
                    memoryStream.Write(chunk, 0, bytesRead);
                } while (textureStream.CanRead && bytesRead > 0);
                buffer = memoryStream.ToArray();
            }

            // The 1x1 size is temporary, because LoadImage resizes the texture to the decoded
            // image.
            var texture = new Texture2D(1, 1);
            texture.LoadImage(buffer);
            return texture;
        }
    }
}
