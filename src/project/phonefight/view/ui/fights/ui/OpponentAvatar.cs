using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.fights.ui
{
    /// <summary>
    /// Opponent portrait: a white background shape sized with scaled 188 by 277, a loader centered
    /// on it, and a container for the face. The container is added last, so the face draws above
    /// the background and the loader.
    /// </summary>
    public class OpponentAvatar : ShakeableContainer
    {
            private Shape bg;

            private Container cntFace;

            private MiniLoaderAnim loader;

            private Face face;

            public OpponentAvatar()
            {
                bg = Pools.Shape.Create(
                    ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), 
                    MobiDisplay.Get(188), 
                    MobiDisplay.Get(277)
                );

                bg.X = MobiDisplay.Get(10);
                bg.Y = MobiDisplay.Get(0);
                 
                AddChild(bg);
                
                loader = new MiniLoaderAnim();
                loader.align(bg, DisplayAlign.Center);
                AddChild(loader);

                // Pooled container that receives the face in the Face setter.
                cntFace = Pools.Container.Create();
                AddChild(cntFace);
            }

            public Face Face {
                get {
                    return face;
                }

                set {
                    face = value;
                    // The face sits at a scaled (20, 8) inside the container.
                    face.X = MobiDisplay.Get(20);

                    if(face.ScaleX < 0) {
                        // A negative ScaleX mirrors the face, so it is shifted right by its Width
                        // to fill the same area as an unmirrored face.
                        face.X += face.Width;
                    }
                    face.Y = MobiDisplay.Get(8);
                    cntFace.AddChild(face);
                }
            }
    }
}
