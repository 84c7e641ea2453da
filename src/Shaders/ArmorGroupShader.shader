// Placeholder: only declares the shader's name, which Main.Awake finds with Shader.Find; nothing is drawn here.
Shader "Custom/ArmorGroupShader" { }
