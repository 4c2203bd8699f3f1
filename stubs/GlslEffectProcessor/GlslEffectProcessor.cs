// STAND-IN: this replaces MonoGame's own EffectProcessor, whose HLSL compiler needs Windows' fxc
// and cannot run on this machine. It takes an effect written in GLSL 1.10 ("#shader vertex" and
// "#shader pixel" sections) and writes MonoGame's OpenGL effect format (MGFX version 10), which
// Content.Load<Effect> reads on DesktopGL.
//
// In the vertex shader, "uniform mat4 Name;" and "uniform vec3 Name;" become effect parameters
// packed into one vec4 array; attributes are named after their usage and index ("Position0",
// "Color0"). In the pixel shader, "uniform samplerCube Name;" becomes a texture parameter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.Stubs
{
    [ContentProcessor(DisplayName = "GLSL Effect (stand-in)")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        private const string BufferName = "vs_uniforms_vec4";

        /// <summary>Blends by source alpha and inverse source alpha.</summary>
        public bool AlphaBlend { get; set; }

        /// <summary>Draws back faces too.</summary>
        public bool CullNone { get; set; }

        private class Parameter
        {
            public EffectParameterClass Class;
            public EffectParameterType Type;
            public string Name;
            public int Rows, Columns, Offset;
        }

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            string[] sections = Regex.Split(input.EffectCode, @"^#shader\s+pixel\s*$", RegexOptions.Multiline);
            if (sections.Length != 2)
                throw new InvalidContentException("Expected one '#shader pixel' line.", input.Identity);
            string vertex = Regex.Replace(sections[0], @"^#shader\s+vertex\s*$", "", RegexOptions.Multiline);
            string pixel = sections[1];

            var parameters = new List<Parameter>();
            int registers = 0;
            vertex = Regex.Replace(vertex, @"^uniform\s+(mat4|vec3)\s+(\w+)\s*;", match =>
            {
                bool matrix = match.Groups[1].Value == "mat4";
                var parameter = new Parameter
                {
                    Class = matrix ? EffectParameterClass.Matrix : EffectParameterClass.Vector,
                    Type = EffectParameterType.Single,
                    Name = match.Groups[2].Value,
                    Rows = matrix ? 4 : 1,
                    Columns = matrix ? 4 : 3,
                    Offset = registers * 16
                };
                parameters.Add(parameter);
                string value = matrix
                    ? string.Format("mat4({0}[{1}], {0}[{2}], {0}[{3}], {0}[{4}])", BufferName, registers, registers + 1, registers + 2, registers + 3)
                    : string.Format("{0}[{1}].xyz", BufferName, registers);
                registers += matrix ? 4 : 1;
                return "#define " + parameter.Name + " " + value;
            }, RegexOptions.Multiline);
            int bufferParameters = parameters.Count;
            if (registers > 0)
                vertex = "uniform vec4 " + BufferName + "[" + registers + "];\n" + vertex;

            var samplers = new List<int>();
            foreach (Match match in Regex.Matches(pixel, @"^uniform\s+samplerCube\s+(\w+)\s*;", RegexOptions.Multiline))
            {
                samplers.Add(parameters.Count);
                parameters.Add(new Parameter { Class = EffectParameterClass.Object, Type = EffectParameterType.TextureCube, Name = match.Groups[1].Value });
            }

            var body = new MemoryStream();
            var writer = new BinaryWriter(body);

            // Constant buffers: the vertex shader's one array, if it has uniforms.
            writer.Write(registers > 0 ? 1 : 0);
            if (registers > 0)
            {
                writer.Write(BufferName);
                writer.Write((short)(registers * 16));
                writer.Write(bufferParameters);
                for (int i = 0; i < bufferParameters; i++)
                {
                    writer.Write(i);
                    writer.Write((ushort)parameters[i].Offset);
                }
            }

            // Shaders: 0 is the vertex shader, 1 the pixel shader.
            writer.Write(2);
            WriteShader(writer, true, vertex, new List<int>(), registers > 0, parameters);
            WriteShader(writer, false, pixel, samplers, false, parameters);

            writer.Write(parameters.Count);
            foreach (Parameter parameter in parameters)
            {
                writer.Write((byte)parameter.Class);
                writer.Write((byte)parameter.Type);
                writer.Write(parameter.Name);
                writer.Write("");
                writer.Write(0);
                writer.Write((byte)parameter.Rows);
                writer.Write((byte)parameter.Columns);
                writer.Write(0);
                writer.Write(0);
                // Each parameter's default data is written as zeros, one float per row and column.
                // MonoGame's EffectProcessor stores the initial values the effect declares.
                for (int i = 0; i < parameter.Rows * parameter.Columns; i++)
                    writer.Write(0f);
            }

            // One technique with one pass.
            writer.Write(1);
            // There is always exactly one technique named Technique1 and one pass named Pass1.
            // MonoGame's EffectProcessor writes every technique and pass of the effect under the
            // names given in the source.
            writer.Write("Technique1");
            writer.Write(0);
            writer.Write(1);
            writer.Write("Pass1");
            writer.Write(0);
            writer.Write(0);
            writer.Write(1);
            // Blend state, and the rasterizer state below, come only from the AlphaBlend and
            // CullNone properties. MonoGame's EffectProcessor takes render states from the
            // settings written inside each pass.
            writer.Write(AlphaBlend);
            if (AlphaBlend)
            {
                writer.Write((byte)BlendFunction.Add);
                writer.Write((byte)Blend.InverseSourceAlpha);
                writer.Write((byte)Blend.SourceAlpha);
                writer.Write(new byte[] { 255, 255, 255, 255 });
                writer.Write((byte)BlendFunction.Add);
                writer.Write((byte)Blend.InverseSourceAlpha);
                writer.Write((byte)Blend.SourceAlpha);
                writer.Write(new byte[] { (byte)ColorWriteChannels.All, (byte)ColorWriteChannels.All, (byte)ColorWriteChannels.All, (byte)ColorWriteChannels.All });
                writer.Write(-1);
            }
            writer.Write(false);
            writer.Write(CullNone);
            if (CullNone)
            {
                writer.Write((byte)CullMode.None);
                writer.Write(0f);
                writer.Write((byte)FillMode.Solid);
                writer.Write(true);
                writer.Write(false);
                writer.Write(0f);
            }
            writer.Flush();

            byte[] bodyBytes = body.ToArray();
            var effect = new MemoryStream();
            var effectWriter = new BinaryWriter(effect);
            effectWriter.Write(Encoding.ASCII.GetBytes("MGFX"));
            effectWriter.Write((byte)10);
            effectWriter.Write((byte)0);
            // The device caches effects by this key, so each effect needs its own.
            effectWriter.Write(Hash(bodyBytes));
            effectWriter.Write(bodyBytes);
            effectWriter.Write(Encoding.ASCII.GetBytes("MGFX"));
            effectWriter.Flush();
            return new CompiledEffectContent(effect.ToArray());
        }

        private static void WriteShader(BinaryWriter writer, bool isVertex, string code, List<int> samplers, bool usesBuffer, List<Parameter> parameters)
        {
            writer.Write(isVertex);
            byte[] glsl = Encoding.ASCII.GetBytes(code);
            writer.Write(glsl.Length);
            writer.Write(glsl);

            writer.Write((byte)samplers.Count);
            for (int slot = 0; slot < samplers.Count; slot++)
            {
                writer.Write((byte)1); // cube
                writer.Write((byte)slot);
                writer.Write((byte)slot);
                writer.Write(false);
                writer.Write(parameters[samplers[slot]].Name);
                writer.Write((byte)samplers[slot]);
            }

            writer.Write((byte)(usesBuffer ? 1 : 0));
            if (usesBuffer)
                writer.Write((byte)0);

            MatchCollection attributes = Regex.Matches(isVertex ? code : "", @"^attribute\s+\w+\s+([A-Za-z]+)(\d+)\s*;", RegexOptions.Multiline);
            writer.Write((byte)attributes.Count);
            foreach (Match attribute in attributes)
            {
                writer.Write(attribute.Groups[1].Value + attribute.Groups[2].Value);
                writer.Write((byte)(VertexElementUsage)Enum.Parse(typeof(VertexElementUsage), attribute.Groups[1].Value));
                writer.Write(byte.Parse(attribute.Groups[2].Value));
                writer.Write((short)0);
            }
        }

        private static int Hash(byte[] data)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (byte b in data)
                    hash = (hash ^ b) * 16777619;
                return hash;
            }
        }
    }
}
