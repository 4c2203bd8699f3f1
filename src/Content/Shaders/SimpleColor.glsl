// Coloured lines for LineRenderer: vertex colour and alpha, blended by alpha (see the
// AlphaBlend setting in Content.mgcb). Built by stubs/GlslEffectProcessor.
#shader vertex
uniform mat4 World;
uniform mat4 View;
uniform mat4 Projection;
uniform vec4 posFixup;
attribute vec4 Position0;
attribute vec4 Color0;
varying vec4 color;

void main()
{
    gl_Position = Position0 * World * View * Projection;
    color = Color0;
    gl_Position.y *= posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

#shader pixel
varying vec4 color;

void main()
{
    gl_FragColor = color;
}
