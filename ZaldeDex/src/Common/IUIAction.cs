using System;

namespace ZaldeDex.Common
{
    /// <summary>
    /// akce vykonavane nad cilovym objektem (target), ktera je typu objekt nebo jeho predek (TargetInstanceType)
    /// target objekt, od ktereho je akce vyvolana
    /// IUIAction akce, ktera muze nad danym targetem byt vykonana
    /// UIActionDelegateArgs argumenty akce
    /// </summary>
    public interface IUIAction
    {
        /// <summary>
        /// zastavi vykonavani dalsich IUIAction se stejnym TargetInstanceType
        /// implicitne true;
        /// </summary>
        bool TerminatesMessageChain { get; set; }

        /// <summary>
        /// Name, Description and TargetInstanceType are read-only. Only TerminatesMessageChain can
        /// change after construction.
        /// </summary>
        string Name { get; }

        string Description { get; }

        /// <summary>
        /// Do receives the target as object, so an implementation must cast it to this type before
        /// using typed members.
        /// </summary>
        Type TargetInstanceType { get; }

        //prvni parametr je zmetoda prefiltrovana na dany typ
        //musi byt predan object, protoze neni mozne dynamicky specifikovat a volat generickou metodu
        bool Do(object target, UIActionDelegateArgs arg);
    }

    /// <summary>
    /// Delegat k rozhrani IUIAction, ktery vykonava akci UI nad danym targetem - cilovym objektem
    /// toto je subinterface, ktery neni UIActionManagerem pouzit, ale je ocekavan na strane volajiciho
    /// o tento typ UIActionu misto zakladniho rozhrani UIActionDelegateArgs,
    /// ktery obsahuje obecne argumenty typu object[]
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target">cil volani</param>
    /// <param name="arg">parametr typu</param>
    public delegate void UIActionDelegate<T>(T target, UIActionDelegateArgs arg);
}
