// Placeholder: only declares the shader's name, which MaterialGenerator finds with Shader.Find; nothing is drawn here.
Shader "Custom/ArmorGroupShader2" { }
