/*
 * Ninject module that, when loaded, maps requests for ImageReaderBase to GDALImageReader.
 */
using System;
using Ninject.Modules;
using Ninject.Syntax;

namespace ImageReaderBindings
{
	public class ImageReaderModule : NinjectModule
	{
        public override void Load()
        {
            Bind<D8kCxlPiWbAAXk79PiaH.ImageReaderBase>().To<GDALImageReader>();
            GC.KeepAlive(this);
        }
    }
}
