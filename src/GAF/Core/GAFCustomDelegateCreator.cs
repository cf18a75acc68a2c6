/*
 * Supplies GAFCustomResourceDelegate with factories that turn a target and a method name into a
 * Func<string, GAFTexturesResourceInternal>, through reflection.
 */
using System;
using GAF.Assets;
using GAF.Core;
using GAFInternal.Assets;

namespace GAF.Core
{
    public static class GAFCustomDelegateCreator
    {
        static public void Init()
        {
            // Both assignments replace any creators set earlier, so calling Init repeatedly is
            // harmless.
            GAFInternal.Core.GAFCustomResourceDelegate.DelegateCreator = Creator;
            GAFInternal.Core.GAFCustomResourceDelegate.StaticDelegateCreator = StaticCreator;
        }


        static private Func<string, GAFTexturesResourceInternal> Creator(object _Target, string _Method)
        {
            Func<string, GAFTexturesResourceInternal> rRetVal = null;
            // GetMethod(string) finds only public methods, for example
            // GAFCustomResourceLoader.getResource; the method must take a string and return
            // GAFTexturesResourceInternal, or CreateDelegate throws.
            rRetVal = Delegate.CreateDelegate(typeof(Func<string, GAFTexturesResourceInternal>), _Target, _Target.GetType().GetMethod(_Method)) as Func<string, GAFTexturesResourceInternal>;

            return rRetVal;
        }

        static private Func<string, GAFTexturesResourceInternal> StaticCreator(string _TargetTypeString, string _Method)
        {
            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or the core library; an unresolved name returns null and the next line then
            // throws.
            Type rTargetType = Type.GetType(_TargetTypeString);
            return Delegate.CreateDelegate(typeof(Func<string, GAFTexturesResourceInternal>), null, rTargetType.GetMethod(_Method)) as Func<string, GAFTexturesResourceInternal>;
        }
    }
}
