#!/usr/bin/env python3
"""Writes Invert.xnb beside this script: a MonoGame DesktopGL effect whose technique "Invert"
draws the texture's colour inverted, alpha kept. Written directly, as MonoGame's effect compiler
needs Wine; the layout is that of MonoGame 3.8.3's effect and XNB readers."""
import os, struct

GLSL = b"""#ifdef GL_ES
precision mediump float;
#endif
uniform sampler2D ps_s0;
varying vec4 vTexCoord0;
void main()
{
    vec4 color = texture2D(ps_s0, vTexCoord0.xy);
    gl_FragColor = vec4(1.0 - color.rgb, color.a);
}
"""

def varint(n):
    out = b''
    while n >= 0x80:
        out += bytes([n & 0x7f | 0x80])
        n >>= 7
    return out + bytes([n])

def string(s):
    return varint(len(s.encode())) + s.encode()

i32 = lambda n: struct.pack('<i', n)

effect = (b'MGFX' + bytes([10, 0]) + i32(0x1417e47) + i32(0)
          # one pixel shader, sampler ps_s0 on texture parameter 0
          + i32(1) + b'\0' + i32(len(GLSL)) + GLSL
          + bytes([1, 0, 0, 0, 0]) + string('ps_s0') + bytes([0, 0, 0])
          # parameter "Texture": object, Texture2D
          + i32(1) + bytes([3, 7]) + string('Texture') + string('') + i32(0) + bytes([0, 0]) + i32(0) + i32(0)
          # technique "Invert", one pass on pixel shader 0
          + i32(1) + string('Invert') + i32(0) + i32(1) + string('Pass1') + i32(0) + i32(-1) + i32(0)
          + bytes([0, 0, 0]) + b'MGFX')

body = (varint(1) + string('Microsoft.Xna.Framework.Content.EffectReader') + i32(0)
        + varint(0) + varint(1) + i32(len(effect)) + effect)
header = b'XNBd' + bytes([5, 0])
xnb = header + i32(len(header) + 4 + len(body)) + body
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'Invert.xnb'), 'wb') as f:
    f.write(xnb)
