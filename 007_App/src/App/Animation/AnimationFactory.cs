/*
 * Serves IAnimationFactory: CreateAnimation forwards file name, frame size, frame rate, codec and
 * quality unchanged into a new VideoAnimation, and BeginScope returns a NoOpScope that sets up
 * nothing.
 */
using System;

namespace App.Animation
{
    internal class AnimationFactory : IAnimationFactory
    {
        public EvsCore.Animation.Animation CreateAnimation(string fileName, int width,
            int height, double frameRate, EvsCore.Animation.VideoCodec codec, EvsCore.Animation.VideoQuality quality)
        {
            return new VideoAnimation(fileName, width, height, frameRate, codec, quality);
        }

        public System.IDisposable BeginScope()
        {
            return new NoOpScope();
        }

        public AnimationFactory()
        {
        }
    }
}
