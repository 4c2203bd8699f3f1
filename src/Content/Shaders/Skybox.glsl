// Skybox: samples the cube map by the direction from the camera. The camera sits inside the
// box, so back faces are drawn too (CullNone in Content.mgcb). Built by stubs/GlslEffectProcessor.
#shader vertex
uniform mat4 World;
uniform mat4 View;
uniform mat4 Projection;
uniform vec3 CameraPosition;
uniform vec4 posFixup;
attribute vec4 Position0;
varying vec3 direction;

void main()
{
    vec4 worldPosition = Position0 * World;
    direction = worldPosition.xyz - CameraPosition;
    gl_Position = worldPosition * View * Projection;
    gl_Position.y *= posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

#shader pixel
uniform samplerCube SkyBoxTexture;
varying vec3 direction;

void main()
{
    gl_FragColor = textureCube(SkyBoxTexture, normalize(direction));
}
