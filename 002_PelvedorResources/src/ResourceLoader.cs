/*
 * Loads files embedded in the assembly that holds ResourceLoader, looking them up by a short
 * dotted name instead of the full manifest name. GetEmbeddedResourceAsStream resolves the request
 * to exactly one manifest resource and opens it. The byte and string variants call it and read
 * that stream to its end. The assembly is found on first use and kept in a static field that every
 * call shares.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;


namespace Pelvedor.Resources
{
    /// <summary>
    /// Thrown by GetEmbeddedResourceAsStream when no embedded resource matches the requested name.
    /// </summary>
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException() { }

        public ResourceNotFoundException(string resourceName) : base(string.Format("Resource with name '{0}' could not be found", resourceName))
        {
        }

        public ResourceNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ResourceLoader
    {
        /// <summary>
        /// Null until the first lookup, then reused by every later call.
        /// </summary>
        private static Assembly _resourceAssembly;

        public static Stream GetEmbeddedResourceAsStream(string resourceName)
        {
            if (_resourceAssembly == null)
            {
                var assembly = typeof(ResourceLoader).GetTypeInfo().Assembly;
                if (assembly == null) throw new InvalidOperationException("Failed to determine the Assembly");
                _resourceAssembly = assembly;
            }

            var assemblyName = _resourceAssembly.GetName();

            // Each manifest name becomes a relative name: the assembly name and
            // "Pelvedor.Resources" are removed wherever they occur, and the dots are trimmed. For
            // example, "A.Pelvedor.Resources.Templates.MenuCard.xml" in assembly "A" becomes
            // "Templates.MenuCard.xml". The whole relative name must equal the request, ignoring
            // case.
            var resourcePaths = _resourceAssembly.GetManifestResourceNames().Select(resource => new
            {
                AbsoluteName = resource,
                NameWithoutAssemblyName = resource.Replace(assemblyName.Name, string.Empty),
            }).Select(x => new
            {
                x.AbsoluteName,
                RelativeName = x.NameWithoutAssemblyName.Trim('.').Replace("Pelvedor.Resources", string.Empty),
            }).Select(x => new
            {
                x.AbsoluteName,
                RelativeName = x.RelativeName.Trim('.'),
            }).Where(resource => string.Equals(resourceName, resource.RelativeName, StringComparison.OrdinalIgnoreCase)).ToArray();

            // Zero matches throw with the requested name. Several matches can occur when manifest
            // names differ only in case, such as "Templates.a.xml" and "Templates.A.xml", since
            // the comparison ignores case.
            if (!resourcePaths.Any())
            {
                throw new ResourceNotFoundException(resourceName);
            }
            if (resourcePaths.Count() > 1)
            {
                throw new Exception(string.Format("Multiple resources ending with {0} found: {1}{2}", 
                                                  resourceName, Environment.NewLine, 
                                                  string.Join(Environment.NewLine, resourcePaths.Select(resourcePath => resourcePath.RelativeName))));
            }

            // Only the untouched full manifest name is accepted by the assembly, so that is what
            // gets opened.
            return _resourceAssembly.GetManifestResourceStream(resourcePaths.Single().AbsoluteName);
        }

        public static byte[] GetEmbeddedResourceAsBytes(string resourceName)
        {
            var stream = GetEmbeddedResourceAsStream(resourceName);
            using (var ms = new MemoryStream())
            {
                // The whole resource is copied into memory, so the returned array holds every byte
                // of it.
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static string GetEmbeddedResourceAsString(string resourceName)
        {
            var stream = GetEmbeddedResourceAsStream(resourceName);
            // The reader decodes UTF-8 unless a byte order mark says otherwise, and disposing it
            // also closes the resource stream.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
