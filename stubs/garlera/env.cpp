// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// Saving and loading an environment: the model and the parameters in a plain text file.
#include "engine.h"

#include <cstdio>
#include <fstream>
#include <sstream>

using namespace hx;

static const char* HEADER = "garlera-environment 1";

// Text tokens are written with %XX for bytes that would break a line into other tokens.
static std::string encode(const std::string& text)
{
    std::string out;
    char hex[4];
    for (unsigned char c : text) {
        if (c <= ' ' || c == '%' || c == 127) {
            std::snprintf(hex, sizeof hex, "%%%02X", c);
            out += hex;
        } else {
            out += (char) c;
        }
    }
    return out.empty() ? "%" : out;
}

static std::string decode(const std::string& token)
{
    if (token == "%") return "";
    std::string out;
    for (size_t k = 0; k < token.size(); ++k) {
        if (token[k] == '%' && k + 2 < token.size()) {
            out += (char) std::stoi(token.substr(k + 1, 2), nullptr, 16);
            k += 2;
        } else {
            out += token[k];
        }
    }
    return out;
}

static std::string number(double d)
{
    char buffer[64];
    std::snprintf(buffer, sizeof buffer, "%.17g", d);
    return buffer;
}

HX_API void hx_save_environment(void* o, const char* filename)
{
    GUARD(Optimizer& opt = *optimizer(o);
          std::string path = str(filename, "file name");
          std::ostringstream out;
          out << HEADER << "\n";
          for (size_t id = 0; id < opt.nodes.size(); ++id) {
              Node& n = opt.nodes[id];
              if (n.op == O_EXTFUN) fail(ERR_MODEL, "External functions cannot be saved in an environment file");
              if (n.op == O_CONST) {
                  out << (n.constant.t == T_DBL ? "double " + number(n.constant.d) : "int " + std::to_string(n.constant.i));
              } else if (n.op == O_CONSTARRAY) {
                  bool isDouble = n.constant.a->elemType() == T_DBL;
                  out << (isDouble ? "doubles " : "ints ") << n.constant.a->items.size();
                  for (auto& v : n.constant.a->items) out << " " << (isDouble ? number(v.num()) : std::to_string(v.i));
              } else {
                  out << "node " << n.op << " " << n.operands.size();
                  for (int operand : n.operands) out << " " << operand;
              }
              out << "\n";
              if (!n.name.empty()) out << "name " << id << " " << encode(n.name) << "\n";
          }
          for (int c : opt.constraints) out << "constraint " << c << "\n";
          for (auto& obj : opt.objectives)
              out << "objective " << obj.id << " " << obj.direction << " " << obj.intThreshold << " " << number(obj.dblThreshold) << "\n";
          for (auto& name : opt.params.order) {
              Attr& a = opt.params.values[name];
              out << "param " << name << " ";
              if (a.type == A_STRING) out << (a.null ? "null" : "s" + encode(a.s));
              else if (a.type == A_DOUBLE) out << number(a.d);
              else out << a.i;
              out << "\n";
          }
          std::ofstream file(path, std::ios::trunc);
          if (!file || !(file << out.str())) fail(ERR_FILE, "Cannot write the environment file '" + path + "'"););
}

HX_API void hx_load_environment(void* o, const char* filename)
{
    GUARD(Optimizer& opt = *optimizer(o);
          std::string path = str(filename, "file name");
          if (opt.state == ST_RUNNING) fail(ERR_API, "Cannot load an environment while running");
          std::ifstream file(path);
          if (!file) fail(ERR_FILE, "Cannot read the environment file '" + path + "'");
          std::string line;
          int lineNo = 1;
          if (!std::getline(file, line) || line != HEADER) fail(ERR_FILE, path + ":1: not an environment file");
          std::vector<Node> nodes;
          std::vector<int> constraints;
          std::vector<Objective> objectives;
          std::vector<std::pair<std::string, std::string>> params;
          try {
              while (std::getline(file, line)) {
                  ++lineNo;
                  std::istringstream in(line);
                  std::string kind, token;
                  in >> kind;
                  if (kind.empty()) continue;
                  auto next = [&]() {
                      if (!(in >> token)) throw std::invalid_argument("missing field");
                      return token;
                  };
                  auto nextInt = [&]() { return std::stoll(next()); };
                  Node n;
                  if (kind == "int" || kind == "double") {
                      n.constant = kind == "int" ? Val::Int(nextInt()) : Val();
                      if (kind == "double") { n.constant.t = T_DBL; n.constant.d = std::strtod(next().c_str(), nullptr); }
                      nodes.push_back(std::move(n));
                  } else if (kind == "ints" || kind == "doubles") {
                      n.op = O_CONSTARRAY;
                      n.constant.t = T_ARR;
                      n.constant.a = std::make_shared<ArrayObj>();
                      for (int64_t k = nextInt(); k > 0; --k)
                          n.constant.a->items.push_back(kind == "ints" ? Val::Int(nextInt()) : Val::Dbl(std::strtod(next().c_str(), nullptr)));
                      nodes.push_back(std::move(n));
                  } else if (kind == "node") {
                      n.op = (int) nextInt();
                      if (n.op < 0 || n.op >= O_COUNT_OF_OPERATORS) throw std::invalid_argument("unknown operator");
                      for (int64_t k = nextInt(); k > 0; --k) n.operands.push_back((int) nextInt());
                      nodes.push_back(std::move(n));
                  } else if (kind == "name") {
                      int64_t id = nextInt();
                      if (id < 0 || id >= (int64_t) nodes.size()) throw std::invalid_argument("unknown expression");
                      nodes[id].name = decode(next());
                  } else if (kind == "constraint") {
                      constraints.push_back((int) nextInt());
                  } else if (kind == "objective") {
                      Objective obj;
                      obj.id = (int) nextInt();
                      obj.direction = (int) nextInt();
                      obj.intThreshold = nextInt();
                      obj.dblThreshold = std::strtod(next().c_str(), nullptr);
                      objectives.push_back(obj);
                  } else if (kind == "param") {
                      std::string name = next();
                      params.push_back({name, next()});
                  } else {
                      throw std::invalid_argument("unknown line");
                  }
              }
              for (auto& n : nodes)
                  for (int operand : n.operands)
                      if (operand < 0 || operand >= (int) nodes.size()) throw std::invalid_argument("unknown operand");
              for (int c : constraints) if (c < 0 || c >= (int) nodes.size()) throw std::invalid_argument("unknown constraint");
              for (auto& obj : objectives) if (obj.id < 0 || obj.id >= (int) nodes.size()) throw std::invalid_argument("unknown objective");
          } catch (const std::exception& e) {
              fail(ERR_FILE, path + ":" + std::to_string(lineNo) + ": " + e.what());
          }
          // The params, statistics and solution stay the same objects: only their contents change.
          opt.resetParams();
          for (auto& p : params) {
              auto it = opt.params.values.find(p.first);
              if (it == opt.params.values.end()) continue;
              Attr& a = it->second;
              if (a.type == A_STRING) { a.null = p.second == "null"; a.s = a.null ? "" : decode(p.second.substr(1)); }
              else if (a.type == A_DOUBLE) a.d = std::strtod(p.second.c_str(), nullptr);
              else a.i = std::stoll(p.second), a.d = (double) a.i;
          }
          opt.nodes = std::move(nodes);
          opt.constraints = constraints;
          opt.objectives = objectives;
          opt.closed = false;
          opt.state = ST_MODELING;
          opt.iisCauses.clear();
          Solution& s = opt.solution;
          for (auto& c : s.decisionCollections) s.kept.push_back(c.second);
          s.decisionCollections.clear();
          s.decisions.clear();
          s.evaluator.reset();
          s.dirty = true;);
}
