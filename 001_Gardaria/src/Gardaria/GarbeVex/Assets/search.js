// Set on window: the app runs this script wrapped in a function and calls mkSearchEngine later on its own.
window.tfdSearchResultCount = 0;
// Find in page: marks each match with a span, counts them and moves the current mark with gotoNext / gotoPrev.
window.mkSearchEngine = {
  current: -1,
  marks: function () { return document.querySelectorAll('span.mkSearchMatch'); },
  startSearch: function (text) {
    tfdSearchResultCount = 0;
    if (text) {
      var needle = text.toLowerCase();
      var walker = document.createTreeWalker(document.body, NodeFilter.SHOW_TEXT, null, false);
      var nodes = [];
      while (walker.nextNode()) {
        var p = walker.currentNode.parentNode.nodeName;
        if (p != 'SCRIPT' && p != 'STYLE') nodes.push(walker.currentNode);
      }
      nodes.forEach(function (node) {
        var idx;
        while ((idx = node.nodeValue.toLowerCase().indexOf(needle)) != -1) {
          var match = node.splitText(idx);
          node = match.splitText(needle.length);
          var span = document.createElement('span');
          span.className = 'mkSearchMatch';
          span.style.backgroundColor = 'yellow';
          match.parentNode.replaceChild(span, match);
          span.appendChild(match);
          tfdSearchResultCount++;
        }
      });
    }
    this.current = -1;
    if (tfdSearchResultCount > 0) this.gotoNext();
    %find_in_page_callback%
  },
  endSearch: function () {
    var marks = this.marks();
    for (var i = 0; i < marks.length; i++) {
      var parent = marks[i].parentNode;
      parent.replaceChild(marks[i].firstChild, marks[i]);
      parent.normalize();
    }
    this.current = -1;
    tfdSearchResultCount = 0;
  },
  select: function (step) {
    var marks = this.marks();
    if (marks.length == 0) return;
    if (this.current >= 0 && marks[this.current]) marks[this.current].style.backgroundColor = 'yellow';
    this.current = this.current < 0 ? (step > 0 ? 0 : marks.length - 1) : (this.current + step + marks.length) % marks.length;
    marks[this.current].style.backgroundColor = 'orange';
    marks[this.current].scrollIntoView();
  },
  gotoNext: function () { this.select(1); },
  gotoPrev: function () { this.select(-1); }
};
