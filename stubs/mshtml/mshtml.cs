// Stand-in for Internet Explorer's DOM interop (the mshtml primary interop assembly), which no
// package registry serves. It declares only the interfaces and members that ElvoBex calls; as in
// the real interop there is no code here: under Internet Explorer the browser's document objects
// implement them. Without Internet Explorer nothing implements them, and the pages never load.
using System.Collections;

namespace mshtml {

	public interface IHTMLElement {
		string tagName { get; }
		string id { get; }
		string innerText { get; set; }
		string outerHTML { get; }
		string outerText { get; set; }
		IHTMLElement parentElement { get; }
		object children { get; }
		void click();
	}

	public interface IHTMLElementCollection : IEnumerable {
	}

	public interface IHTMLDocument2 {
		IHTMLElementCollection all { get; }
		string title { get; }
	}

	public interface DispHTMLDocument {
		IHTMLElementCollection all { get; }
	}

	public interface HTMLDocument : DispHTMLDocument {
	}

}
