// Stand-in for ReactiveUI.Fody, the weaver that makes [Reactive] properties notify: the setter of each
// [Reactive] auto-property of an IReactiveObject class becomes this.RaiseAndSetIfChanged(ref <backing field>, value, "Name").
// Other types that carry the attribute (structs, plain classes) are left as they are.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    /// <summary>
    /// Only [Reactive] setters are rewritten in this stub; ReactiveUI.Fody also weaves
    /// [ObservableAsProperty] properties.
    /// </summary>
    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(method => method.Name == "RaiseAndSetIfChanged"));

        foreach (var type in ModuleDefinition.GetTypes().Where(IsReactiveObject))
        foreach (var property in type.Properties.Where(p => p.SetMethod != null &&
                     p.CustomAttributes.Any(a => a.AttributeType.FullName == "ReactiveUI.Fody.Helpers.ReactiveAttribute")))
        {
            var backingField = type.Fields.Single(field => field.Name == $"<{property.Name}>k__BackingField");
            var raise = new GenericInstanceMethod(raiseAndSetIfChanged);
            raise.GenericArguments.Add(type);
            raise.GenericArguments.Add(property.PropertyType);

            var body = property.SetMethod.Body;
            body.Instructions.Clear();
            var il = body.GetILProcessor();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldflda, backingField);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Ldstr, property.Name);
            il.Emit(OpCodes.Call, raise);
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ret);
        }
    }

    private static bool IsReactiveObject(TypeDefinition type)
    {
        for (var current = type; current != null; current = current.BaseType?.Resolve())
            if (current.Interfaces.Any(i => i.InterfaceType.FullName == "ReactiveUI.IReactiveObject"))
                return true;
        return false;
    }

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }

    public override bool ShouldCleanReference => false;
}
