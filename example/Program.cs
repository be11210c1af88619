// Plays the engine's part for CollisonEventListener, and no more: it makes an object, registers
// callbacks as a Lua script would, and sends the object's messages as Unity would.
using System;
using LuaFramework;
using UnityEngine;

var go = new GameObject();
var listener = CollisonEventListener.Get(go);
listener.AddEvent1("OnCollisionEnter", (arg0, arg1) => Console.WriteLine("collision: {0} {1}", arg0, arg1), "crate");
listener.AddEvent1("OnTriggerEnter", (arg0, arg1) => Console.WriteLine("trigger: {0} {1}", arg0, arg1), "door");
listener.AddEvent_Mouse("OnMouseDown", arg0 => Console.WriteLine("mouse down: {0}", arg0), "button");
listener.Print();

go.SendMessage("OnCollisionEnter", new Collision());
go.SendMessage("OnTriggerEnter", new Collider());
go.SendMessage("OnMouseDown");

go.SendMessage("OnDestroy");
go.SendMessage("OnMouseDown");
