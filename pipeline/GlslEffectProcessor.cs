/*
 * Effects written in GLSL (.glfx files), packed into MonoGame's compiled effect form (MGFX
 * version 10, OpenGL profile), which Content.Load<Effect> reads like an effect built from HLSL.
 *
 * A .glfx file is text: lines starting with '@' are directives, the lines after @common,
 * @vertex or @fragment (up to the next '@' line) are GLSL 1.10 without a #version line, and any
 * other text is a comment.
 *   @param TYPE NAME [STATE]  an effect parameter. TYPE is float, float2, float3, float4,
 *       float4x4 or texture (a Texture2D). STATE optionally names a SamplerState field
 *       (PointClamp, LinearClamp, ...) that is set for the texture whenever a pass is applied.
 *   @attribute GLSLTYPE NAME USAGE INDEX  a vertex shader input, fed from the vertex element
 *       with that VertexElementUsage and usage index.
 *   @technique NAME VERTEX FRAGMENT [DEFINE[=VALUE] ...]  a technique with one pass that runs
 *       the named @vertex and @fragment sections, each compiled with the given #defines.
 *   @common  GLSL put in front of every shader (varyings, shared functions).
 *   @vertex NAME, @fragment NAME  a vertex or fragment shader.
 * In front of each shader's text the processor puts the technique's #defines and then:
 *   - for every parameter but textures a macro of the parameter's name that reads it from the
 *     stage's uniform array: a float as a float, floatN as a vecN, float4x4 as a mat4 to be
 *     multiplied with the vector on the left (position * world), as mul(position, world) in HLSL;
 *   - in vertex shaders the attributes, and setPosition(vec4), which must set gl_Position: it
 *     takes an XNA clip-space position (depth 0..w) and makes it OpenGL's, upside down when a
 *     render target is drawn into, as MonoGame expects;
 *   - in fragment shaders a sampler2D uniform named after each texture parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2.Pipeline
{
    [ContentImporter(".glfx", DisplayName = "GLSL Effect - Aoob2", DefaultProcessor = "GlslEffectProcessor")]
    public class GlslEffectImporter : ContentImporter<EffectContent>
    {
        public override EffectContent Import(string filename, ContentImporterContext context)
        {
            return new EffectContent { EffectCode = File.ReadAllText(filename), Identity = new ContentIdentity(filename) };
        }
    }

    [ContentProcessor(DisplayName = "GLSL Effect - Aoob2")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        private class Param
        {
            public string Type;
            public string Name;
            public SamplerState State;
            public int Register;
        }

        private static readonly string[] Types = { "float", "float2", "float3", "float4", "float4x4", "texture" };

        private List<Param> parameters = new List<Param>();
        private List<string[]> attributes = new List<string[]>();
        private int registers;

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            parameters.Clear();
            attributes.Clear();
            registers = 0;
            var techniques = new List<string[]>();
            var sections = new Dictionary<string, StringBuilder>();
            StringBuilder section = null;
            foreach (string line in input.EffectCode.Replace("\r", "").Split('\n'))
            {
                if (!line.StartsWith("@"))
                {
                    section?.Append(line).Append('\n');
                    continue;
                }
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                section = null;
                if (words[0] == "@param" && words.Length >= 3 && Array.IndexOf(Types, words[1]) >= 0)
                {
                    var p = new Param { Type = words[1], Name = words[2], Register = registers };
                    if (words.Length > 3)
                        p.State = typeof(SamplerState).GetField(words[3])?.GetValue(null) as SamplerState
                            ?? throw new InvalidContentException("No SamplerState." + words[3], input.Identity);
                    if (p.Type != "texture")
                        registers += p.Type == "float4x4" ? 4 : 1;
                    parameters.Add(p);
                }
                else if (words[0] == "@attribute" && words.Length == 5)
                    attributes.Add(words);
                else if (words[0] == "@technique" && words.Length >= 4)
                    techniques.Add(words);
                else if (words[0] == "@common" || (words.Length == 2 && (words[0] == "@vertex" || words[0] == "@fragment")))
                    sections[string.Join(" ", words)] = section = new StringBuilder();
                else
                    throw new InvalidContentException("Bad directive: " + line, input.Identity);
            }

            // Shaders are shared between techniques that use the same section with the same
            // defines.
            var shaders = new List<(bool Vertex, string Code)>();
            var passes = new List<int[]>();
            string common = sections.ContainsKey("@common") ? sections["@common"].ToString() : "";
            foreach (string[] technique in techniques)
            {
                var pass = new int[2];
                for (int stage = 0; stage < 2; stage++)
                {
                    string name = (stage == 0 ? "@vertex " : "@fragment ") + technique[2 + stage];
                    if (!sections.ContainsKey(name))
                        throw new InvalidContentException("No section " + name, input.Identity);
                    var shader = (stage == 0, Prelude(stage == 0, technique) + common + sections[name]);
                    if (!shaders.Contains(shader))
                        shaders.Add(shader);
                    pass[stage] = shaders.IndexOf(shader);
                }
                passes.Add(pass);
            }

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);

            // Constant buffers: one per stage, each holding every parameter but the textures.
            writer.Write(registers > 0 ? 2 : 0);
            for (int stage = 0; stage < 2 && registers > 0; stage++)
            {
                writer.Write(stage == 0 ? "vs_uniforms_vec4" : "ps_uniforms_vec4");
                writer.Write((short)(registers * 16));
                writer.Write(parameters.FindAll(p => p.Type != "texture").Count);
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (parameters[i].Type == "texture")
                        continue;
                    writer.Write(i);
                    writer.Write((ushort)(parameters[i].Register * 16));
                }
            }

            writer.Write(shaders.Count);
            foreach ((bool vertex, string code) in shaders)
            {
                writer.Write(vertex);
                byte[] bytes = Encoding.ASCII.GetBytes(code);
                writer.Write(bytes.Length);
                writer.Write(bytes);

                // Samplers: the fragment stage's textures, on texture units in parameter order.
                List<Param> textures = vertex ? new List<Param>() : parameters.FindAll(p => p.Type == "texture");
                writer.Write((byte)textures.Count);
                for (int unit = 0; unit < textures.Count; unit++)
                {
                    SamplerState state = textures[unit].State;
                    writer.Write((byte)0);
                    writer.Write((byte)unit);
                    writer.Write((byte)unit);
                    writer.Write(state != null);
                    if (state != null)
                    {
                        writer.Write((byte)state.AddressU);
                        writer.Write((byte)state.AddressV);
                        writer.Write((byte)state.AddressW);
                        writer.Write(state.BorderColor.R);
                        writer.Write(state.BorderColor.G);
                        writer.Write(state.BorderColor.B);
                        writer.Write(state.BorderColor.A);
                        writer.Write((byte)state.Filter);
                        writer.Write(state.MaxAnisotropy);
                        writer.Write(state.MaxMipLevel);
                        writer.Write(state.MipMapLevelOfDetailBias);
                    }
                    writer.Write(textures[unit].Name);
                    writer.Write((byte)parameters.IndexOf(textures[unit]));
                }

                writer.Write((byte)(registers > 0 ? 1 : 0));
                if (registers > 0)
                    writer.Write((byte)(vertex ? 0 : 1));

                writer.Write((byte)(vertex ? attributes.Count : 0));
                for (int i = 0; i < attributes.Count && vertex; i++)
                {
                    writer.Write(attributes[i][2]);
                    writer.Write((byte)Enum.Parse<VertexElementUsage>(attributes[i][3]));
                    writer.Write(byte.Parse(attributes[i][4]));
                    writer.Write((short)0);
                }
            }

            writer.Write(parameters.Count);
            foreach (Param p in parameters)
            {
                bool texture = p.Type == "texture";
                bool matrix = p.Type == "float4x4";
                int columns = texture ? 0 : matrix ? 4 : p.Type == "float" ? 1 : p.Type[5] - '0';
                int rows = texture ? 0 : matrix ? 4 : 1;
                writer.Write((byte)(texture ? EffectParameterClass.Object : matrix ? EffectParameterClass.Matrix
                    : columns == 1 ? EffectParameterClass.Scalar : EffectParameterClass.Vector));
                writer.Write((byte)(texture ? EffectParameterType.Texture2D : EffectParameterType.Single));
                writer.Write(p.Name);
                writer.Write("");
                writer.Write(0);
                writer.Write((byte)rows);
                writer.Write((byte)columns);
                writer.Write(0);
                writer.Write(0);
                for (int i = 0; i < rows * columns; i++)
                    writer.Write(0f);
            }

            writer.Write(techniques.Count);
            for (int t = 0; t < techniques.Count; t++)
            {
                writer.Write(techniques[t][1]);
                writer.Write(0);
                writer.Write(1);
                writer.Write("P0");
                writer.Write(0);
                writer.Write(passes[t][0]);
                writer.Write(passes[t][1]);
                writer.Write(false);
                writer.Write(false);
                writer.Write(false);
            }
            writer.Flush();
            byte[] body = stream.ToArray();

            // The effect key tells effects apart in MonoGame's per-device effect cache: an
            // FNV-1a hash of the body.
            int key = unchecked((int)2166136261);
            foreach (byte b in body)
                key = unchecked((key ^ b) * 16777619);

            var result = new MemoryStream();
            var output = new BinaryWriter(result);
            output.Write(Encoding.ASCII.GetBytes("MGFX"));
            output.Write((byte)10);
            output.Write((byte)0);
            output.Write(key);
            output.Write(body);
            output.Write(Encoding.ASCII.GetBytes("MGFX"));
            output.Flush();
            return new CompiledEffectContent(result.ToArray());
        }

        private string Prelude(bool vertex, string[] technique)
        {
            var text = new StringBuilder();
            for (int i = 4; i < technique.Length; i++)
                text.Append("#define ").Append(technique[i].Replace('=', ' ')).Append('\n');

            string array = vertex ? "vs_uniforms_vec4" : "ps_uniforms_vec4";
            if (registers > 0)
                text.Append($"uniform vec4 {array}[{registers}];\n");
            foreach (Param p in parameters)
            {
                string r = $"{array}[{p.Register}]";
                if (p.Type == "texture")
                {
                    if (!vertex)
                        text.Append($"uniform sampler2D {p.Name};\n");
                    continue;
                }
                string value = p.Type == "float" ? r + ".x"
                    : p.Type == "float2" ? r + ".xy"
                    : p.Type == "float3" ? r + ".xyz"
                    : p.Type == "float4" ? r
                    : $"mat4({r}, {array}[{p.Register + 1}], {array}[{p.Register + 2}], {array}[{p.Register + 3}])";
                text.Append($"#define {p.Name} ({value})\n");
            }

            if (vertex)
            {
                foreach (string[] a in attributes)
                    text.Append($"attribute {a[1]} {a[2]};\n");
                text.Append("uniform vec4 posFixup;\n");
                text.Append("void setPosition(vec4 p)\n{\n    p.y *= posFixup.y;\n    p.xy += posFixup.zw * p.w;\n");
                text.Append("    p.z = p.z * 2.0 - p.w;\n    gl_Position = p;\n}\n");
            }
            return text.ToString();
        }
    }
}
