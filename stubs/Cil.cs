// Stand-in for MonoMod.Cil: an IL context and cursor over Mono.Cecil instructions, built from a Lib.Harmony transpiler's
// instructions and handed back to it; emitted delegates become Harmony closure calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Mono.Cecil.Cil;
using Code = Mono.Cecil.Cil.Code;
using Emit = System.Reflection.Emit;

namespace MonoMod.Cil
{
    public enum MoveType
    {
        Before,
        After
    }

    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        static readonly Dictionary<short, OpCode> cecilOpCodes = typeof(OpCodes).GetFields().Select(field => (OpCode)field.GetValue(null)).ToDictionary(opcode => opcode.Value);
        static readonly Dictionary<short, Emit.OpCode> emitOpCodes = typeof(Emit.OpCodes).GetFields().Select(field => (Emit.OpCode)field.GetValue(null)).ToDictionary(opcode => opcode.Value);

        public readonly List<Instruction> Instrs = new();
        readonly Dictionary<Instruction, CodeInstruction> originals = new();

        public static IEnumerable<CodeInstruction> Transpile(IEnumerable<CodeInstruction> instructions, Manipulator manipulator)
        {
            ILContext il = new();
            foreach (CodeInstruction code in instructions)
                il.originals[il.Add(il.Instrs.Count, cecilOpCodes[code.opcode.Value], code.operand)] = code;
            manipulator(il);
            return il.Instrs.Select(il.ToHarmony).ToList();
        }

        internal Instruction Add(int index, OpCode opcode, object operand)
        {
            Instruction instr = Instruction.Create(OpCodes.Nop);
            instr.OpCode = opcode;
            instr.Operand = operand;
            Instrs.Insert(index, instr);
            return instr;
        }

        CodeInstruction ToHarmony(Instruction instr)
        {
            if (instr.Operand is CodeInstruction closureCall) return closureCall;
            CodeInstruction code = originals.GetValueOrDefault(instr) ?? new CodeInstruction(Emit.OpCodes.Nop);
            code.opcode = emitOpCodes[instr.OpCode.Value];
            code.operand = instr.Operand;
            return code;
        }
    }

    public class ILCursor
    {
        readonly ILContext context;
        public int Index;

        public ILCursor(ILContext context) => this.context = context;

        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            for (int i = Index; i + predicates.Length <= context.Instrs.Count; i++)
            {
                if (!predicates.Select((predicate, j) => predicate(context.Instrs[i + j])).All(match => match)) continue;
                Index = moveType == MoveType.After ? i + predicates.Length : i;
                return true;
            }
            return false;
        }

        public ILCursor Emit(OpCode opcode)
        {
            context.Add(Index++, opcode, null);
            return this;
        }

        public ILCursor EmitDelegate<T>(T cb) where T : Delegate
        {
            context.Add(Index++, OpCodes.Call, CodeInstruction.CallClosure(cb));
            return this;
        }
    }

    public static class ILPatternMatchingExt
    {
        public static bool Match(this Instruction instr, OpCode opcode) => instr.OpCode == opcode;
        /// <summary>
        /// Matches only the short forms ldarg.0 to ldarg.3, unlike MonoMod, which also matches
        /// ldarg and ldarg.s with an index operand.
        /// </summary>
        public static bool MatchLdarg(this Instruction instr, int value) => instr.OpCode.Code >= Code.Ldarg_0 && instr.OpCode.Code <= Code.Ldarg_3 && instr.OpCode.Code - Code.Ldarg_0 == value;
        /// <summary>
        /// Expects a reflection FieldInfo operand, as Harmony supplies it, where MonoMod matches a
        /// Cecil field reference by declaring type and name.
        /// </summary>
        public static bool MatchLdsfld<T>(this Instruction instr, string name) => instr.OpCode == OpCodes.Ldsfld && instr.Operand is FieldInfo field && field.DeclaringType == typeof(T) && field.Name == name;
    }
}
